// Stand-in for the host IDE's API (project compare): not the IDE's code.
using _3S.CoDeSys.Core.Views;

namespace _3S.CoDeSys.ProjectCompare
{
    /// <summary>A view that shows the differences between two projects.</summary>
    public interface IDiffView : IView
    {
    }
}
