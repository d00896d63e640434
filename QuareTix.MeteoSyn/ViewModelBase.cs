/*
 * Holds the shared state for views that pick a country and a location: countries, locations,
 * states, a map bounding box and search markers, all as change-notifying properties. Choosing a
 * country clears the filter, recomputes Bounding, reloads Locations and States for that country,
 * and shows the state list only when there is more than one state. Selecting a non-null location
 * raises LocationIsSelected. The constructor preselects the API's selected country before
 * subscribing. WhenAnyValue emits the current value on subscription, so that country chain runs at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuareTix.MeteoSyn.Api;
using GMap.NET;
using ReactiveUI;
using StructureMap;

namespace QuareTix.MeteoSyn
{
	public abstract class ViewModelBase : ReactiveObject
	{
		public readonly CitiesModel _citiesModel;
		public readonly ConfigObj _config;
		private readonly CountryModel _countryModel;
		public readonly MeteoSynApi _meteoSynApi;
		private RectLatLng _bounding;
		private List<Country> _countries;
		private Location _selectedLocation;
		private string _FilterText;
		private bool _IsWaiting;
		private List<Location> _Locations;
		private int _MapProvider;
		private List<Location> _Marker;
		private string _searchText;
		private Country _SelectedCountry;
		private string _state;
		private List<string> _States;
		private bool _statesListVisible;

		protected ViewModelBase(CountryModel countryModel, CitiesModel citiesModel, ConfigObj config, MeteoSynApi meteoSynApi)
			
		{
			_countryModel = countryModel;
			_citiesModel = citiesModel;
			_config = config;
			_meteoSynApi = meteoSynApi;
			Countries = _countryModel.CountriesWithWeatherFiles;
			var iso3 = _meteoSynApi.GetSelectedCountry();
			// Null when no country's wmo3 matches; the country subscription then skips it through
			// its null filter.
			SelectedCountry = Countries.Where(c => c.wmo3 == iso3).FirstOrDefault();
			// A state choice clears the text filter, stores the state and recomputes Locations
			// through FilterState.
			StateSelected = ReactiveCommand.Create<string>(state =>
				{
					FilterText = string.Empty;
					State = state;
					Locations = FilterState();
				});
			// Reloads the country list and reselects the API's country; the SelectedCountry
			// subscription then fires only if the found country differs from the current one.
			LoadCountries = ReactiveCommand.Create(() =>
				{
					Countries = _countryModel.CountriesWithWeatherFiles;
					var wmo3 = _meteoSynApi.GetSelectedCountry();
					SelectedCountry = Countries.Where(c => c.wmo3 == wmo3).FirstOrDefault();
					States = _citiesModel.States;
				});


			GetBounding = ReactiveCommand.Create(() =>
				{
					// Width and height are absolute spans, e.g. North 55, South 47, West 6, East
					// 15 give RectLatLng(55, 6, 9, 8), anchored at the north-west corner.
					var bounding = _countryModel.GetBounding(SelectedCountry.wmo2);
					var width = Math.Abs(bounding.West - bounding.East);
					var height = Math.Abs(bounding.North - bounding.South);
					Bounding = new RectLatLng(bounding.North, bounding.West, width, height);
				});
			// some Actions when a location is selected  
			this.WhenAnyValue(x => x.SelectedLocation)
				.Where(s => s != null)
				.Subscribe( _ =>
					{
						DomainEvents.Raise(new LocationIsSelected { Location = SelectedLocation });
					});
			// when a country is selected calculate the bounding box depending on the country 
			this.WhenAnyValue(x => x.SelectedCountry)
			.Where(c => c != null)
			.Subscribe(_ =>
				{
					FilterText = string.Empty;
					var bounding = _countryModel.GetBounding(SelectedCountry.wmo2);
					var width = Math.Abs(bounding.West - bounding.East);
					var height = Math.Abs(bounding.North - bounding.South);
					Bounding = new RectLatLng(bounding.North, bounding.West, width, height);
					Locations = _citiesModel.GetCitiesFor(SelectedCountry.wmo3);
					States = _citiesModel.States;
					// The state list is shown only with two or more states; a single state offers
					// nothing to choose.
					StatesListVisible = States.Count > 1;
				});
		}

		public ReactiveCommand<string, Unit> StateSelected { get; protected set; }
		public List<Location> Locations
		{
			get { return _Locations; }
			set { this.RaiseAndSetIfChanged(ref _Locations, value); }
		}

        public string FilterText
        {
			get { return _FilterText; }
			set { this.RaiseAndSetIfChanged(ref _FilterText, value); }
        }

		public Location SelectedLocation
		{
			get { return _selectedLocation; }
			set { this.RaiseAndSetIfChanged(ref _selectedLocation, value); }
		}

		public int MapProvider
		{
			get { return _MapProvider; }
			set { this.RaiseAndSetIfChanged(ref _MapProvider, value); }
		}

		public string State
		{
			get { return _state; }
			set { this.RaiseAndSetIfChanged(ref _state, value); }
		}

		public Country SelectedCountry
		{
			get { return _SelectedCountry; }
			set { this.RaiseAndSetIfChanged(ref _SelectedCountry, value); }
		}

		public string DisplayMember
		{
			get
			{
				// The Spanish three-letter code "spa" is mapped to "esp"; every other culture's
				// code, e.g. "deu", is returned unchanged.
				if (Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName == "spa")
				{
					return "esp";
				}
				return Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName;
			}
		}

		public string SearchText
		{
			get { return _searchText; }
			set { this.RaiseAndSetIfChanged(ref _searchText, value); }
		}

		public bool IsWaiting
		{
			get { return _IsWaiting; }
			set { this.RaiseAndSetIfChanged(ref _IsWaiting, value); }
		}

		public List<string> States
		{
			get { return _States; }
			set { this.RaiseAndSetIfChanged(ref _States, value); }
		}

		public bool StatesListVisible
		{
			get { return _statesListVisible; }
			set { this.RaiseAndSetIfChanged(ref _statesListVisible, value); }
		}

		public ReactiveCommand<Unit, Unit> GetBounding;

		public RectLatLng Bounding
		{
			get { return _bounding; }
			set
			{
				this.RaiseAndSetIfChanged(ref _bounding, value);
			}
		}
		public ReactiveCommand<Unit, Unit> LoadCountries;

		public List<Country> Countries
		{
			get { return _countries; }
			set { this.RaiseAndSetIfChanged(ref _countries, value); }
		}

		public List<Location> Marker
		{
			get { return _Marker; }
			set { this.RaiseAndSetIfChanged(ref _Marker, value); }
		}

		/// <summary>
		/// Without a state, it returns all cities of the selected country. With a state, it returns
		/// a CitiesForState list built from every city in _citiesModel and that state name.
		/// </summary>
		public List<Location> FilterState()
		{
			if (string.IsNullOrEmpty(State)) return _citiesModel.GetCitiesFor(SelectedCountry.wmo3);
			else return new CitiesForState(_citiesModel.Cities, State);
		}

		/// <summary>
		/// The postal-code lookup runs on a pool thread. The single found location replaces Marker,
		/// so earlier markers are dropped.
		/// </summary>
		public async void PlzSearch()
		{
			IsWaiting = true;
			var pcs = new PostalCodeSearcher();
			var item = await Task.Run(() => pcs.SearchLocationFor(SelectedCountry.wmo2, SearchText));
			Marker = new List<Location>() { item };
		}
	}
}
