/*
 * Declares a contract with one method, Finish, registered through DependencyService.
 */
namespace LojaPremios
{
    public partial interface IFinishApp
    {
        void Finish();
    }
}
