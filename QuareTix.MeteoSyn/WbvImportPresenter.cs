using System;
using System.Windows.Forms;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Puts the import view on its tab page and shows the program's version and the folder of the
    /// user's weather files; the view model does the imports.
    /// </summary>
    public class WbvImportPresenter : IPresenter
    {
        private readonly WbvImportView _view;

        public WbvImportPresenter(WbvImportView view)
        {
            _view = view;
        }

        public void SetParent(TabPage parent)
        {
            _view.Parent = parent;
        }

        public void ShowView()
        {
            _view.ViewModel.VersionString = Info.GetVersionString();
            _view.ViewModel.WbvPath = ConfigurationHelper.GetMeteoUserPath(ConfigObj.IniKey);
            _view.Show();
        }

        public void HideView(object s, EventArgs e)
        {
            _view.Hide();
        }
    }
}
