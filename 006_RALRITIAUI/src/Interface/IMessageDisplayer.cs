/*
 * Takes a message plus optional format arguments for console output.
 */
namespace DormeLix.Presenter.Interface
{
    public interface IMessageDisplayer
    {
        void Console(string message, params object[] args);
    }
}
