namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    /// <summary>
    /// Group lifecycle: Initial, Joining, Joined, Leaving and Ended; Disposed is terminal.
    /// </summary>
    internal enum GroupState
    {
        /// <summary>
        /// The group model has not been initialized.
        Initial,

        /// <summary>
        /// The group is in the process of joining.
        Joining,

        /// <summary>
        /// The group is joined.
        Joined,

        /// <summary>
        /// The group is in the process of leaving.
        Leaving,

        /// <summary>
        /// The group has ended.
        Ended,

        /// <summary>
        /// The group model has been disposed.
        Disposed,
    }
}
