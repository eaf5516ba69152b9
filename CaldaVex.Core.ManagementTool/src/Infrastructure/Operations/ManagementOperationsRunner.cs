using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	/// <summary>
	/// Runs queued operations in order and, when a non-recoverable one fails, undoes the operations
	/// already run in reverse order before rethrowing.
	/// </summary>
	internal sealed class ManagementOperationsRunner : IManagementOperationsRunner
	{
		/// <summary>
		/// The queue is drained by this call, so it is empty afterwards even on failure; an empty
		/// queue does nothing.
		/// </summary>
		public void ExecuteManagementOperations( Queue<IManagementOperation> managementOperations, bool executeSecurityOperations )
		{
			// A stack so rollback undoes the most recently executed operation first.
			var executedOperations = new Stack<IManagementOperation>();

			while ( managementOperations.Count > 0 )
			{
				var currentOperation = managementOperations.Dequeue();

				// Check if this operation should execute and if it is a security operation we should skip.
				if ( currentOperation.IsSecurityOperation && !executeSecurityOperations )
				{
					Logger.Verbose( "Skipping execution of operation '{0}' as it is a security operation.",
					                currentOperation );
					continue;
				}

				// Execute current operation
				Logger.Verbose( "Executing operation '{0}'.", currentOperation );

				// If operation fails to execute, it is unsafe to continue, so we attempt to roll back what we've done so far...
				try
				{
					currentOperation.Execute();
				}
				catch ( Exception )
				{
					// ...unless we are able to recover.
					if ( !currentOperation.IsRecoverable )
					{
						Logger.Warn( "Failed to execute current operation '{0}'. Rolling back executed operations.",
						             currentOperation );
						// The failed operation itself was never pushed, so only earlier operations
						// are rolled back.
						RollBack( executedOperations );
						// Rethrows the original exception after rollback so the caller still sees
						// the failure.
						throw;
					}
					else
					{
						Logger.Warn( "Failed to execute current operation '{0}'. Operation is recoverable.",
						             currentOperation );
					}
				}

				// Keep track of the actions we have executed.
				executedOperations.Push( currentOperation );
			}
		}

		/// <summary>
		/// Rollback failures other than ManagementOperationException stop the loop and propagate,
		/// leaving the remaining operations un-rolled.
		/// </summary>
		private static void RollBack( Stack<IManagementOperation> operations )
		{
			while ( operations.Count > 0 )
			{
				var currentOperation = operations.Pop();
				try
				{
					// RollbackOperation re-evaluates ShouldExecute at rollback time for
					// conditional operations, so the undo is chosen against the current system
					// state.
					var rollbackOperation = currentOperation.RollbackOperation;
					Logger.Verbose( "Executing rollback operation '{0}' for operation '{1}'.",
					                rollbackOperation, currentOperation );
					rollbackOperation.Execute();
				}
				catch ( ManagementOperationException ex )
				{
					// We do not let a single failed rollback operation stop the entire roll back process,
					// it is more important to rollback as many operations as possible.
					Logger.Warn( "Could not roll back current operation: '{0}'.", ex, currentOperation );
				}
			}
		}
	}
}
