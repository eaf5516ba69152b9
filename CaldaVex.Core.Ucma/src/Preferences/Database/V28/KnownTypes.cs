/*
 * Lists the five V28 dock structure data contract types in one static sequence, built once when
 * the class is first used.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.V28;

using System;
using System.Collections.Generic;

using Common.Utilities;

internal static class KnownTypes
{
    public static IEnumerable<Type> Types { get; } =
        EnumerableUtilities.CreateEnumerable(
            typeof(DockStructureDso),
            typeof(DockStructureContactDso),
            typeof(DockStructureFilterDso),
            typeof(DockStructureFolderNodeDso),
            typeof(DockStructureGroupDso));
}
