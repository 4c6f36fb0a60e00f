/*
 * Maps each procurement stage to its 16-pixel VOIcons icon and converts it with ToImageSource for
 * WPF display.
 */
using Frontend.Infrastructure.Images;
using Desktop.Common.Occurrences.Providers;
using Domain;
using System;
using System.Windows.Media;

namespace Galtenix.Client
{
    public class ProcurementIconProvider : IProcurementIconProvider
    {
        /// <summary>
        /// NotInProcurement has no icon and returns null; all icons are 16 pixels; an unlisted stage throws.
        /// </summary>
        public ImageSource GetIcon(ProcurementStage stage)
        {
            // Each call fetches and converts the icon again; nothing is cached in this method.
            switch (stage)
            {
                case ProcurementStage.NotInProcurement:
                    return null;
                case ProcurementStage.Tender:
                    return VOIcons.GetIcon("IDT_TENDER", 16).ToImageSource();
                case ProcurementStage.Offer:
                    return VOIcons.GetIcon("IDT_OFFER", 16).ToImageSource();
                case ProcurementStage.Agreement:
                    return VOIcons.GetIcon("IDT_AGREEMENT", 16).ToImageSource();
                case ProcurementStage.Order:
                    return VOIcons.GetIcon("IDT_ORDER", 16).ToImageSource();
                case ProcurementStage.AdditionOrder:
                    return VOIcons.GetIcon("IDT_ADDORDER", 16).ToImageSource();
                case ProcurementStage.ConsingationError:
                    return VOIcons.GetIcon("IDT_PACKAGE_ERROR", 16).ToImageSource();
                case ProcurementStage.ConsingationComplete:
                    return VOIcons.GetIcon("IDT_PACKAGE", 16).ToImageSource();
                default:
                    // Any value outside the listed cases, including a cast from an undefined
                    // number, throws ArgumentOutOfRangeException without a parameter name.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
