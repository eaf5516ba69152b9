/*
 * Turns a sequence of management operations into one ConfigurationUpdateSummary that lists the
 * changes they will make: URL reservations, firewall exemptions, certificate bindings, write
 * access to paths, private key access for certificates, and two account settings. The public
 * method walks the sequence once, in order, and hands each operation, along with the same summary,
 * to a private helper. The helper tests the operation against nine concrete operation types. If a
 * matched operation will not execute, it is skipped with a verbose log. Otherwise its port, URL,
 * thumbprint, path or account is copied into the matching collection or field of the summary. The
 * builder has no fields, so nothing carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Infrastructure.Operations;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Builds a configuration update summary from a set of management operations
    // 
    // Implements: IConfigurationUpdateSummaryBuilder
    internal sealed class ConfigurationUpdateSummaryBuilder : IConfigurationUpdateSummaryBuilder
    {
        // Gets a configuration update summary for the specified management operations
        // 
        // managementOperations: Management operations to summarize
        // 
        // Returns: Configuration update summary for the specified management operations
        public ConfigurationUpdateSummary GetConfigurationUpdateSummary(IEnumerable<IManagementOperation> managementOperations)
        {
            // The guard runs before the summary exists and before Aggregate starts enumerating. An
            // empty sequence passes it and yields the fresh summary with nothing added.
            AssertionHelper.NotNull(managementOperations, nameof(managementOperations));

            // A new summary is created on every call. The method only adds to the collections its
            // constructor sets up and never replaces them.
            ConfigurationUpdateSummary configurationUpdateSummary = new ConfigurationUpdateSummary();

            // Aggregate is used only to walk the operations in order; the same summary instance is
            // passed along and returned, so every operation adds to one object.
            managementOperations.Aggregate(configurationUpdateSummary, (cus, operation) =>
            {
                // A null element in the sequence passes through harmlessly: every as-cast in the
                // helper yields null, no branch matches, and the summary stays unchanged.
                AddOperationToConfigurationUpdateSummary(operation, cus);
                // Returning the same reference keeps one accumulator for the whole walk. If a new
                // summary were returned here, later operations would add to that object, and the
                // local returned below would miss them.
                return cus;
            });

            // The local is returned instead of the Aggregate result. Both are the same object
            // because the lambda always returns its accumulator.
            return configurationUpdateSummary;
        }


        // Adds information from a management operation to the specified configuration update summary
        // 
        // operation: Management operation to extract and add summarization info from
        // configurationUpdateSummary: Configuration update summary to append summarization info to
        private static void AddOperationToConfigurationUpdateSummary(IManagementOperation operation, ConfigurationUpdateSummary configurationUpdateSummary)
        {
            // Each operation matches at most one branch; the first matching type wins and returns.
            // Operations of any other type leave the summary unchanged without logging.
            ChangeUrlReservationOperation changeUrlReservationOperation = operation as ChangeUrlReservationOperation;

            // ShouldExecute is read separately for each operation, so one sequence can mix
            // operations that will run with ones that will not. Each type below repeats the same
            // skip-or-record pattern.
            if (changeUrlReservationOperation != null)
            {
                // Operations that will not run are logged and left out, so the summary lists only
                // changes that are actually made.
                if (!changeUrlReservationOperation.ShouldExecute)
                {
                    // The operation object itself is the log argument, so the message shows
                    // whatever its ToString returns.
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        changeUrlReservationOperation
                    );
                }
                else
                {
                    // Each added reservation becomes one entry. For example, an operation adding
                    // port 80 without HTTPS and port 443 with it adds (80, false) and (443, true).
                    foreach (UrlReservation addedReservation in changeUrlReservationOperation.AddedReservations)
                    {
                        Logger.Verbose(
                            "Adding URL reservation addition to update summary for port '{0}' and HTTPS '{1}' from operation '{2}'.",
                            addedReservation.Port,
                            addedReservation.IsHttps,
                            changeUrlReservationOperation
                        );

                        // A reservation is kept as a port with an HTTPS flag, while removals below
                        // are kept as URL strings.
                        configurationUpdateSummary.PortsToReserve.Add(new Tuple<int, bool>(addedReservation.Port, addedReservation.IsHttps));
                    }

                    // Both lists are filled from the same operation, additions first. A single
                    // change operation can therefore contribute to both the reservations to add
                    // and the reservations to remove.
                    foreach (string removedReservation in changeUrlReservationOperation.RemovedReservations)
                    {
                        Logger.Verbose(
                            "Adding URL reservation removal to update summary for URL '{0}' from operation '{1}'.",
                            removedReservation,
                            changeUrlReservationOperation
                        );

                        configurationUpdateSummary.PortReservationsToRemove.Add(removedReservation);
                    }
                }

                return;
            }

            // Example trace for three operations: an exemption for 8080 that will run, an
            // exemption for 443 that will not, and a binding removal for 443 that will run. The
            // first reaches here and adds 8080 to PortsToExemptFromFirewall. The second is only
            // logged. The third falls through to the certificate-binding removal branch and adds
            // 443 there.
            AddFirewallExemptionOperation addFirewallExemptionOperation = operation as AddFirewallExemptionOperation;

            if (addFirewallExemptionOperation != null)
            {
                if (!addFirewallExemptionOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        addFirewallExemptionOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding firewall exemption addition to update summary for port '{0}' from operation '{1}'.",
                        addFirewallExemptionOperation.Port,
                        addFirewallExemptionOperation
                    );

                    // Only the port number is recorded for a firewall exemption; there is no HTTPS
                    // flag or URL as with reservations.
                    configurationUpdateSummary.PortsToExemptFromFirewall.Add(addFirewallExemptionOperation.Port);
                }

                return;
            }

            // Firewall additions and removals go to separate collections and are never compared. A
            // port can appear in both if operations of both kinds will run.
            RemoveFirewallExemptionOperation removeFirewallExemptionOperation = operation as RemoveFirewallExemptionOperation;

            if (removeFirewallExemptionOperation != null)
            {
                if (!removeFirewallExemptionOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        removeFirewallExemptionOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding firewall exemption removal to update summary for port '{0}' from operation '{1}'.",
                        removeFirewallExemptionOperation.Port,
                        removeFirewallExemptionOperation
                    );

                    configurationUpdateSummary.PortsToUnexemptFromFirewall.Add(removeFirewallExemptionOperation.Port);
                }

                return;
            }

            AddCertificateBindingOperation addCertificateBindingOperation = operation as AddCertificateBindingOperation;

            if (addCertificateBindingOperation != null)
            {
                if (!addCertificateBindingOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        addCertificateBindingOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding certificate binding addition to update summary for port '{0}' and thumbprint '{1}' from operation '{2}'.",
                        addCertificateBindingOperation.Port,
                        addCertificateBindingOperation.CertificateThumbprint,
                        addCertificateBindingOperation
                    );

                    // The pair keeps the certificate thumbprint alongside the port, whereas
                    // binding removals below record the port alone.
                    configurationUpdateSummary.PortCertificateBindingsToAdd.Add(new Tuple<int, string>(addCertificateBindingOperation.Port, addCertificateBindingOperation.CertificateThumbprint));
                }

                return;
            }

            RemoveCertificateBindingOperation removeCertificateBindingOperation = operation as RemoveCertificateBindingOperation;

            if (removeCertificateBindingOperation != null)
            {
                if (!removeCertificateBindingOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        removeCertificateBindingOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding certificate binding removal to update summary for port '{0}' from operation '{1}'.",
                        removeCertificateBindingOperation.Port,
                        removeCertificateBindingOperation
                    );

                    configurationUpdateSummary.PortCertificateBindingsToRemove.Add(removeCertificateBindingOperation.Port);
                }

                return;
            }

            GrantWritePermissionsOperation grantWritePermissionsOperation = operation as GrantWritePermissionsOperation;

            if (grantWritePermissionsOperation != null)
            {
                if (!grantWritePermissionsOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        grantWritePermissionsOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding grant write permissions to update summary for path '{0}' from operation '{1}'.",
                        grantWritePermissionsOperation.Path,
                        grantWritePermissionsOperation
                    );

                    // The path is copied as given. Nothing here normalizes it or checks it against
                    // paths already in the collection.
                    configurationUpdateSummary.PathsToGrantWriteAccessTo.Add(grantWritePermissionsOperation.Path);
                }

                return;
            }

            GrantFullAccessRightsToCertificatePrivateKeyOperation grantFullAccessRightsToCertificatePrivateKeyOperation = operation as GrantFullAccessRightsToCertificatePrivateKeyOperation;

            if (grantFullAccessRightsToCertificatePrivateKeyOperation != null)
            {
                if (!grantFullAccessRightsToCertificatePrivateKeyOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        grantFullAccessRightsToCertificatePrivateKeyOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding grant private key full rights permissions to certificate '{0}' for account '{1}' to update summary from operation '{2}'.",
                        grantFullAccessRightsToCertificatePrivateKeyOperation.Certificate.Thumbprint,
                        grantFullAccessRightsToCertificatePrivateKeyOperation.Account,
                        grantFullAccessRightsToCertificatePrivateKeyOperation
                    );

                    // Only the certificate's thumbprint string is stored, not the certificate
                    // object, while the account is stored as the IWindowsAccount itself.
                    configurationUpdateSummary.CertificatePrivateKeysToGrantFullAccessTo.Add(new Tuple<string, IWindowsAccount>(grantFullAccessRightsToCertificatePrivateKeyOperation.Certificate.Thumbprint, grantFullAccessRightsToCertificatePrivateKeyOperation.Account));
                }

                return;
            }

            AddAccountPrivilegeOperation addAccountPrivilegeOperation = operation as AddAccountPrivilegeOperation;

            if (addAccountPrivilegeOperation != null)
            {
                // A skipped operation leaves the field untouched. An account set by an earlier
                // executing operation of this type still stands even if a later one will not run.
                if (!addAccountPrivilegeOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggregation as it will not be executed.",
                        addAccountPrivilegeOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding grant log on as service rights to update summary for account '{0}' from operation '{1}'.",
                        addAccountPrivilegeOperation.Account,
                        addAccountPrivilegeOperation
                    );

                    // This is a single field, not a list: if several operations run, the last one
                    // processed sets the account.
                    configurationUpdateSummary.AccountToGrantLogOnAsServiceRights = addAccountPrivilegeOperation.Account;
                }

                return;
            }

            // If no operation of this type will run, this field keeps whatever value the summary
            // was created with.
            AssignAccountPerformanceLogUsersGroupMembershipOperation assignAccountPerformanceLogUsersGroupMembershipOperation = operation as AssignAccountPerformanceLogUsersGroupMembershipOperation;

            if (assignAccountPerformanceLogUsersGroupMembershipOperation != null)
            {
                if (!assignAccountPerformanceLogUsersGroupMembershipOperation.ShouldExecute)
                {
                    Logger.Verbose(
                        "Skipping operation '{0}' from update summary aggergation as it will not be executed.",
                        assignAccountPerformanceLogUsersGroupMembershipOperation
                    );
                }
                else
                {
                    Logger.Verbose(
                        "Adding assign account performance log users group members to update summary for account '{0}' from operation '{1}'.",
                        assignAccountPerformanceLogUsersGroupMembershipOperation.Account,
                        assignAccountPerformanceLogUsersGroupMembershipOperation
                    );

                    // This is also a single field, so the last executing operation of this type
                    // decides the account.
                    configurationUpdateSummary.AccountToAssignPerformanceLoggingUsersGroupMembership = assignAccountPerformanceLogUsersGroupMembershipOperation.Account;
                }

                return;
            }
        }
    }
}
