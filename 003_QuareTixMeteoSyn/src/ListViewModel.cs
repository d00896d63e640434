using System.Reactive;
using ReactiveUI;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
	public class ListViewModel : ViewModelBase
	{
		private readonly InterpolationView _interpolationView;
		private readonly ViewParent _viewParent;

		public ListViewModel(CountryModel countryModel, CitiesModel citiesModel, ConfigObj config, MeteoSynApi meteoSynApi, InterpolationView interpolationView, ViewParent viewParent)
			: base(countryModel, citiesModel, config, meteoSynApi)
		{
			_interpolationView = interpolationView;
			_viewParent = viewParent;

			CreateNewWbv = ReactiveCommand.Create(() =>
				{
					_interpolationView.Parent = _viewParent;
					_viewParent.ShowDialog();
					DomainEvents.Raise(new SetHelpId { Id = "4030" });
				});

		}

		public ReactiveCommand<Unit, Unit> CreateNewWbv { get; protected set; }

	}
}
