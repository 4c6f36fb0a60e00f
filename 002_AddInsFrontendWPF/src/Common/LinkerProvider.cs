/*
 * Captures every discovered IElementLinker once at construction and exposes the result of AsList
 * through Linkers.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.TypeDiscovery;

namespace AddIns.Frontend.WPF.Common
{
    public class LinkerProvider : ILinkerProvider
    {
        public LinkerProvider(IInstancesOf<IElementLinker> linkers)
        {
			Linkers = linkers.AsList();
        }

        public IEnumerable<IElementLinker> Linkers { get; }
    }
}
