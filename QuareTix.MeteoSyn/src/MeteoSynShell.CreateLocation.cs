namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// The create-location dialog: its presenter puts the view into the dialog (CreateView), and
    /// each time the dialog opens (the list's and map's "new location" button) the view is reset
    /// to the selected country.
    /// </summary>
    public partial class MeteoSynShell
    {
        partial void JoinCreateLocationDialog()
        {
            var presenter = _root.Resolve<GMapInterpolationPresenter>();
            var dialog = _root.Resolve<CreateView>();
            presenter.SetParent(dialog);
            dialog.VisibleChanged += (s, e) =>
            {
                if (!dialog.Visible) return;
                presenter.SetToContryHolder();
                presenter.ShowView();
            };
            // Disposed here, on this thread: else the map's finalizer would dispose it on the finalizer thread.
            FormClosed += (s, e) => dialog.Dispose();
        }
    }
}
