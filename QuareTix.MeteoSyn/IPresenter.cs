/*
 * Presenter contract: attach to a TabPage, show the view and hide it. HideView's sender and
 * EventArgs parameters let it serve directly as an event handler.
 */
namespace QuareTix.MeteoSyn
{
    using System.Windows.Forms;

    public interface IPresenter
    {
        void SetParent(TabPage parent);

        void ShowView();

        void HideView(object s, System.EventArgs e);
    }
}
