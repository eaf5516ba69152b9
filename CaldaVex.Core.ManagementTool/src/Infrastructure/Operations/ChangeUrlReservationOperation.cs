/*
 * Replaces one HTTP URL reservation with another. The old reservation is deleted, along with
 * reservations that conflict with the new one when that is enabled, and then the new one is
 * created if the account does not already hold it. Both lists are computed lazily from the URL
 * manager each time they are enumerated, so ShouldExecute and DoExecute each see the current
 * system state. Rollback runs the same operation with old and new swapped and conflict removal
 * switched off. Either reservation may be null, which makes the operation a pure add or a pure
 * remove.
 */
namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations {
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Configuration.Http;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Model;

    #endregion

    /// <summary>
    /// A management operation to add/remove URL reservations.
    /// </summary>
    /// <remarks>
    /// This operation only removes conflicting reservations when adding reservations. Otherwise it will fail due 
    /// to the reservation already existing. If a removal of a reservation when adding a new one that conflicts is 
    /// required then it would be safer to remove the conflicting ones manually, and then adding the new 
    /// reservations using this operation.
    /// </remarks>
    internal sealed class ChangeUrlReservationOperation 
        : AbstractConditionalManagementOperation {
        #region Fields

        private readonly IUrlManager urlManager;
        /// <summary>
        /// Defaults to true for the three-argument constructor; only the four-argument constructor,
        /// as used by rollback, can switch it off.
        /// </summary>
        private readonly bool removeConflicting = true;

        #endregion

        #region Constructors and Destructor

        public ChangeUrlReservationOperation(
            IUrlManager urlManager,
            UrlReservation newReservation,
            UrlReservation oldReservation) {
            this.urlManager = urlManager;
            NewReservation = newReservation;
            OldReservation = oldReservation;
        }

        public ChangeUrlReservationOperation(
            IUrlManager urlManager,
            UrlReservation newReservation,
            UrlReservation oldReservation,
            bool removeConflicting)
            : this(urlManager, newReservation, oldReservation) {
            this.removeConflicting = removeConflicting;
        }

        #endregion

        #region Properties

        public UrlReservation NewReservation {
            get;
        }

        public UrlReservation OldReservation {
            get;
        }

        /// <summary>
        /// Lazily yields the base URLs to delete: the old reservation's base URL when it is still
        /// reserved for its account, then, if enabled, every reservation the URL manager reports as
        /// conflicting with the new one.
        /// </summary>
        public IEnumerable<string> RemovedReservations {
            get {
                if (ReservationExists(OldReservation)) {
                    yield return this.urlManager.GetBaseUrl(OldReservation.Port, OldReservation.IsHttps);
                }

                if (this.removeConflicting && NewReservation != null) {
                    foreach (var conflicting in this.urlManager.GetConflictingReservations(NewReservation.Port, NewReservation.IsHttps, NewReservation.Account)) {
                        yield return conflicting;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the new reservation at most once, and only when NeedsReserving reports that the
        /// account does not already hold it.
        /// </summary>
        public IEnumerable<UrlReservation> AddedReservations {
            get {
                if (NewReservation != null && 
                    this.urlManager.NeedsReserving(NewReservation.Port, NewReservation.IsHttps, NewReservation.Account)) {
                    yield return NewReservation;
                }
            }
        }

        #endregion

        #region IManagementOperation Members

        public override bool ShouldExecute {
            get { return AddedReservations.Any() || RemovedReservations.Any(); }
        }

        public override bool IsSecurityOperation {
            get { return true; }
        }

        #endregion

        #region Overrides of Object

        public override string ToString() {
            return "[ChangeUrlReservationOperation: OldReservation='" + (OldReservation?.ToString() ?? "<null>") + "', NewReservation='" + (NewReservation?.ToString() ?? "<null>") + "']";
        }

        #endregion

        #region Overrides of AbstractConditionalManagementOperation

        protected override IManagementOperation GetRollbackManagementOperation() {
            // Swapping the arguments recreates the old reservation and deletes the new one;
            // passing false stops the rollback from deleting other reservations that merely
            // conflict with the restored one.
            return new ChangeUrlReservationOperation(this.urlManager, OldReservation, NewReservation, false);
        }

        protected override void DoExecute() {
            try {
                // Removals run before additions, so a reservation on the same port and scheme is
                // gone before CreateReservation tries to reserve that base URL again.
                foreach (var removedReservation in RemovedReservations) {                    
                    this.urlManager.RemoveReservation(removedReservation);
                    Logger.Info("Removed URL Reservation for '{0}'.", removedReservation);
                }

                foreach (var addedReservations in AddedReservations) {                    
                    this.urlManager.CreateReservation(addedReservations.Port, addedReservations.IsHttps, addedReservations.Account);
                    Logger.Info("Added URL Reservation for '{0}'.", addedReservations);
                }
            } catch (System.Exception exception) {
                throw new ManagementOperationException(
                    "Could not change URL reservations by adding '" + (NewReservation?.ToString() ?? "<nothing>") + "' and removing '" + (OldReservation?.ToString() ?? "<nothing>") + "'. See the inner exception for details.", 
                    exception);
            }
        }

        #endregion

        #region Methods

        private bool ReservationExists(UrlReservation reservation) {
            return reservation != null && 
                this.urlManager.IsReserved(reservation.Port, reservation.IsHttps, reservation.Account);
        }

        #endregion
    }
}
