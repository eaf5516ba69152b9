/*
 * One policy transition that takes no arguments and returns nothing.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    internal interface IPolicyTransitionStrategy
    {
        void Transition();
    }
}
