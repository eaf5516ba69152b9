namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    using System;

    using Common.Concurrency;

    /// <summary>
    /// An in memory representation of a group.
    internal interface IGroupModel : IDisposable
    {
        /// <summary>
        /// Occurs when the group's state changes.
        event EventHandler<StateChangedEventArgs<GroupState>> StateChanged;

        /// <summary>
        /// Occurs when the group's properties are changed.
        event EventHandler<GroupPropertiesChangedEventArgs> PropertiesChanged;

        /// <summary>
        /// Gets the unique connector id for this group instance.
        string Id { get; }

        /// <summary>
        /// Gets the network domain for the group.
        string Domain { get; }

        /// <summary>
        /// Gets the add-in for the group.
        string AddIn { get; }

        /// <summary>
        /// Gets the group description.
        string Description { get; }

        /// <summary>
        /// Gets the state of the group.
        GroupState State { get; }

        /// <summary>
        /// Gets a value indicating whether the group is an auditorium.
        bool IsAuditorium { get; }

        /// <summary>
        /// Gets the group name.
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether the user is a presenter.
        bool IsPresenter { get; }

        /// <summary>
        /// Gets the group topic.
        string Topic { get; }

        /// <summary>
        /// Gets a value indicating whether the file upload is enabled for the group.
        bool IsFileUploadEnabled { get; }

        /// <summary>
        /// Reported through the EnvironmentName flag in GroupProperties when it changes.
        /// </summary>
        string EnvironmentName { get; }

        /// <summary>
        /// Set IsPresenter property.
        /// <param name="isPresenter">value.</param>
        void UpdateIsPresenter(bool isPresenter);

        /// <summary>
        /// Join group using last known values to populate group.
        void Join();

        /// <summary>
        /// Leave Group.
        void Leave();
    }
}
