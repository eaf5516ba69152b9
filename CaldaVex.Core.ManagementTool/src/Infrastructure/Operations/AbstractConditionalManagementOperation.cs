/*
 * Template for operations that decide at run time whether they are needed: Execute checks
 * ShouldExecute and calls DoExecute only when it is true.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal abstract class AbstractConditionalManagementOperation : IManagementOperation
	{
		public abstract bool IsSecurityOperation { get; }

		public abstract bool ShouldExecute { get; }

		/// <summary>
		/// Not recoverable by default, so a failure makes the runner roll back earlier steps.
		/// </summary>
		public virtual bool IsRecoverable
		{
			get { return false; }
		}

		public IManagementOperation RollbackOperation
		{
			// ShouldExecute is evaluated afresh here, so an operation with nothing to do rolls
			// back with the empty operation instead of undoing a change it never made.
			get { return ShouldExecute ? GetRollbackManagementOperation() : EmptyOperation.Operation; }
		}

		public void Execute()
		{
			if ( !ShouldExecute )
			{
				Logger.Verbose( "Aborting operation execution as it has been determined that the operation should not execute." );
				return;
			}

			DoExecute();
		}

		protected abstract void DoExecute();

		protected abstract IManagementOperation GetRollbackManagementOperation();
	}
}
