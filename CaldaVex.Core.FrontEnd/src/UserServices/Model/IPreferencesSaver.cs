/*
 * A disposable saver that takes preferences to save on a schedule and offers an asynchronous
 * flush.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Threading.Tasks;

    interface IPreferencesSaver<in TPreferences> : IDisposable
    {
        void SchedulePreferencesSave(TPreferences preferences);

        Task FlushAsync();
    }
}
