namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	///     Describes a management operation.
	/// </summary>
	internal interface IManagementOperation
	{
		/// <summary>
		///     Gets an operation that can be executed to rollback this operation.
		/// </summary>
		IManagementOperation RollbackOperation { get; }

		/// <summary>
		///     Gets a value indicating whether this operation is recoverable. It is recoverable if the rollback operation does not
		///     impose a necessarily coherent state.
		/// </summary>
		bool IsRecoverable { get; }

		/// <summary>
		///     Gets a value indicating whether this operation is a security operation.
		/// </summary>
		bool IsSecurityOperation { get; }


		/// <summary>
		///     Executes this operation.
		/// </summary>
		/// <exception cref="ManagementOperationException">The operation could not be completed due to an unexpected exception.</exception>
		void Execute();
	}
}
