/*
 * Shared no-op operation used where there is nothing to do or undo; it is recoverable, not a
 * security operation, and serves as its own rollback.
 */
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal sealed class EmptyOperation : IManagementOperation
	{
		public static IManagementOperation Operation { get; } = new EmptyOperation();


	    /// <summary>
	    /// The private constructor leaves the static Operation instance as the only one.
	    /// </summary>
	    private EmptyOperation() {}


		public IManagementOperation RollbackOperation
		{
			get { return Operation; }
		}

		public bool IsRecoverable
		{
			get { return true; }
		}

		public bool IsSecurityOperation
		{
			get { return false; }
		}

		public void Execute() {}

		public override string ToString()
		{
			return "[EmptyOperation]";
		}
	}
}
