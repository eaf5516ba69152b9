/*
 * Declares an empty abstract base for the parts of a text match criterion.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Filter;

public abstract class BaseTextMatchCriteriaPart;
