/*
 * Declares a dialog service that creates a firm through an out parameter.
 */
using Domain;
using Infrastructure;
using Infrastructure.Data;
using System.Windows;

namespace SYVARO.Firms.Services
{
    public interface ICreateFirmDialogService
    {
        bool InitiateCreating(out Firm created);
    }
}
