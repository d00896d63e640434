using System.Reactive;
using ReactiveUI;
using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
	public class ListViewModel : ViewModelBase
	{
		private readonly CreateView _viewParent;

		/// <summary>
		/// The create-location view is put into the dialog by its presenter (SetParent(CreateView)).
		/// </summary>
		public ListViewModel(CountryModel countryModel, CitiesModel citiesModel, ConfigObj config, MeteoSynApi meteoSynApi, CreateView viewParent)
			: base(countryModel, citiesModel, config, meteoSynApi)
		{
			_viewParent = viewParent;

			CreateNewWbv = ReactiveCommand.Create(() =>
				{
					_viewParent.ShowInterpolation(null);
				});

		}

		public ReactiveCommand<Unit, Unit> CreateNewWbv { get; protected set; }

	}
}
