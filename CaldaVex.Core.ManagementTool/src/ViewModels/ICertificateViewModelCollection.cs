/*
 * Observable collection of certificate view models whose change notifications let bound views
 * follow each UpdateAsync refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    internal interface ICertificateViewModelCollection : IDisposable
    {
        ObservableCollection<CertificateViewModel> Collection { get; }
        Task UpdateAsync();
    }
}
