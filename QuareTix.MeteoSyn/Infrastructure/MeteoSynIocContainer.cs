/*
 * Builds a StructureMap container that wires the MeteoSyn presenters, views, models and API
 * services, the SQL Server CE query objects, and the climate file converters and import managers,
 * then hands out instances through Resolve. Initialize must run first. It publishes the data
 * directory to the AppDomain, opens one shared PetaPoco database from the configured path and
 * registers most types as singletons. Feature toggles and the Interpolation setting decide which
 * converters and import managers are added, and registration order decides each type's default.
 */
using QuareTix.MeteoSyn.Api;
using StructureMap;
using System;

namespace QuareTix.MeteoSyn.Infrastructure
{
    public class MeteoSynIocContainer : ICompositionRoot
    {
        /// <summary>
        /// Supplies DataDir, Database and Interpolation, which are read only when Initialize runs;
        /// the same object is also registered as the MeteoSynConfig instance.
        /// </summary>
        private readonly MeteoSynConfig _meteoSynConfig;
        /// <summary>
        /// Null until Initialize runs, so Resolve before that throws a NullReferenceException,
        /// which is logged and rethrown. Calling Initialize again replaces the container, and
        /// earlier singletons are no longer the ones handed out.
        /// </summary>
        private Container container;

        public MeteoSynIocContainer(MeteoSynConfig meteoSynConfig)
        {
            _meteoSynConfig = meteoSynConfig;
        }

        public void Initialize()
        {
            // Set before the container is built, so objects constructed from it can read the
            // directory with AppDomain.CurrentDomain.GetData under this key.
            System.AppDomain.CurrentDomain.SetData("MeteoSynDataDirectory", _meteoSynConfig.DataDir);

            container = new Container(reg =>
            {
                // presenter
                reg.For<ICitiesModel>().Use<CitiesModel>().Singleton();
                reg.For<ICountryModel>().Use<CountryModel>().Singleton();
                // The view models take the concrete classes: the same singletons.
                reg.For<CitiesModel>().Use(ctx => (CitiesModel)ctx.GetInstance<ICitiesModel>());
                reg.For<CountryModel>().Use(ctx => (CountryModel)ctx.GetInstance<ICountryModel>());
                // The cast holds because IMeteoSynApi is mapped to MeteoSynApi as a singleton
                // further down, so the concrete type and the interface resolve to one object.
                reg.For<MeteoSynApi>().Use(ctx => (MeteoSynApi)ctx.GetInstance<IMeteoSynApi>());
                reg.For<GMapInterpolationPresenter>().Use<GMapInterpolationPresenter>().Singleton();
                reg.For<GMapInterpolationView>().Use<GMapInterpolationView>().Singleton();
                reg.For<ListPresenter>().Use<ListPresenter>().Singleton();
                reg.For<ListView>().Use<ListView>().Singleton();
                reg.For<LocationPresenterBase>().Use<LocationPresenterBase>().Singleton();
                reg.For<GMapPresenter>().Use<GMapPresenter>().Singleton();
                reg.For<GMapView>().Use<GMapView>().Singleton();
                reg.For<WbvImportPresenter>().Use<WbvImportPresenter>().Singleton();
                reg.For<WbvImportView>().Use<WbvImportView>().Singleton();
                reg.For<WbvLocationModel>().Use<WbvLocationModel>().Singleton();
                // MeteoSyn Api
                reg.For<Bounding>().Use<Bounding>().Singleton();
                reg.For<ConfigObj>().Use<ConfigObj>().Singleton();
                // Maintenance's string constructor argument is fixed to the configured data
                // directory.
                reg.For<Maintenance>().Use<Maintenance>().Singleton().Ctor<string>().Is(_meteoSynConfig.DataDir);
                reg.For<Country>().Use<Country>().Singleton();
                reg.For<CreateView>().Use<CreateView>().Singleton();
                reg.For<DbVersion>().Use<DbVersion>().Singleton();
                // The DWD importer is DwdImportManager, pinned to the DWD converter.
                reg.For<DwdImportManager>().Use<DwdImportManager>().Singleton().Ctor<IClimaConverter>().Is<DwdConverter>();
                reg.For<IniFileHelper>().Use<IniFileHelper>().Singleton();
                // Without Singleton, each resolve request gets a fresh GeoWebServices under
                // StructureMap's default lifecycle. The same holds for WbvImportManager,
                // TemperatureConverter and IrradiationConverter below.
                reg.For<IGeoWebServices>().Use<GeoWebServices>();
                reg.For<MeteonormPersistentData>().Use<MeteonormPersistentData>().Singleton();

                reg.For<IMeteoSynApi>().Use<MeteoSynApi>().Singleton();
                reg.For<MeteoSynConfig>().Use(_meteoSynConfig);
                // The container does not construct the repository; the lambda returns the
                // wrapper's existing static instance.
                reg.For<IMeteonormRepository>().Use(ctx => MN9.BravoMex.MN9Wrapper.SingletonInstance).Singleton();
                reg.For<BravoMex.Common.WbvContent>().Use<BravoMex.Common.WbvContent>().Singleton();
                reg.For<IWbvCreator>().Use<WbvCreator>().Singleton();
                reg.For<BravoMex.Common.IWBVFileWriter>().Use<BravoMex.Common.WBVFileWriter>().Singleton();
                reg.For<BravoMex.Common.IWbvHeader>().Use<BravoMex.Common.WbvHeader>().Singleton();
                reg.For<WbvImportManager>().Use<WbvImportManager>();
                reg.For<TemperatureConverter>().Use<TemperatureConverter>();
                reg.For<IrradiationConverter>().Use<IrradiationConverter>();
                reg.For<WebHelper>().Use<WebHelper>().Singleton();

                string dbType = "System.Data.SqlServerCe.4.0";
                string database = _meteoSynConfig.Database;
                // One Database object is created per Initialize and passed to every query object
                // below, so all queries share it. For example, a Database setting of meteo.sdf
                // gives "Data Source=meteo.sdf;File Mode = 'Read Write';" with the SQL Server CE
                // 4.0 provider name.
                PetaPoco.Database db = new PetaPoco.Database("Data Source=" + database + ";File Mode = 'Read Write';", dbType);
                reg.For<AllCountriesQuery>().Use<AllCountriesQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<AllLocationsQuery>().Use<AllLocationsQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<BoundingsQuery>().Use<BoundingsQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<CitiesForCountryQuery>().Use<CitiesForCountryQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<CountriesWithWeatherFilesQuery>().Use<CountriesWithWeatherFilesQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<LocationDeleteQuery>().Use<LocationDeleteQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<LocationGetQuery>().Use<LocationGetQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<MeteoSyn.Api.Database.LocationsDeleteQuery>().Use<MeteoSyn.Api.Database.LocationsDeleteQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<LocationInsertQuery>().Use<LocationInsertQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<MeteoSyn.Api.Database.LocationsInsertListQuery>().Use<MeteoSyn.Api.Database.LocationsInsertListQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<LocationWmoQuery>().Use<LocationWmoQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<MeteoSyn.Api.Database.LocationsUpdateListQuery>().Use<MeteoSyn.Api.Database.LocationsUpdateListQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<LocationUpateQuery>().Use<LocationUpateQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();
                reg.For<StatesForCountryQuery>().Use<StatesForCountryQuery>().Ctor<PetaPoco.Database>().Is(db).Singleton();

                // IClimaConverter and IImportManager are registered several times. Each Use makes
                // its registration the default for a plain resolve, so the last one reached wins.
                reg.For<IClimaConverter>().Use<EpwConverter>();
                // The importer's converter argument is pinned to its matching converter rather
                // than to whichever IClimaConverter ends up as the default.
                reg.For<IImportManager>().Use<EpwImportManager>().Ctor<IClimaConverter>().Is<EpwConverter>();

                if (FeatureToggle.IsOn("solargis"))
                {
                    reg.For<IImportManager>().Use<SolarGisHourlyImportManager>();
                    // The hourly converter receives the hourly import manager as its
                    // IImportManager instead of the container's default.
                    reg.For<IClimaConverter>().Use<SolarGisHourlyFileConverter>().Ctor<IImportManager>().Is<SolarGisHourlyImportManager>();
                    reg.For<IClimaConverter>().Use<SolarGisConverter>();
                }

                if (FeatureToggle.IsOn("try"))
                {
                    reg.For<IImportManager>().Use<TryImportManager>();
                    reg.For<IClimaConverter>().Use<TryFileConverter>().Ctor<IImportManager>().Is<TryImportManager>();
                }

                reg.For<IClimaConverter>().Use<WbvFileConverter>();
                reg.For<IImportManager>().Use<WbvImportManager>().Ctor<IClimaConverter>().Is<WbvFileConverter>();

                reg.For<IClimaConverter>().Use<DatFileConverter>();
                reg.For<IImportManager>().Use<DatImportManager>().Ctor<IClimaConverter>().Is<DatFileConverter>();

                reg.For<ILocationImporter>().Use<LocationImporter>();

                // This return leaves only the registration lambda. With Interpolation off, the
                // three DWD registrations are skipped and the default IImportManager stays
                // DatImportManager. With it on, DwdImportManager becomes that default and
                // DwdConverter the default IClimaConverter.
                if (!_meteoSynConfig.Interpolation) return;

                reg.For<IClimaConverter>().Use<BezugsJahrFormat>();
                reg.For<IClimaConverter>().Use<DwdConverter>();
                reg.For<IImportManager>().Use<DwdImportManager>().Ctor<IClimaConverter>().Is<DwdConverter>();
            });
        }

        public T Resolve<T>()
        {
            try
            {
                return container.GetInstance<T>();
            }
            catch (Exception ex)
            {
                // Any resolution failure is logged at error level with its exception, then
                // rethrown unchanged, so callers still get the original exception and stack trace.
                log4net.LogManager.GetLogger(typeof(MeteoSynIocContainer)).Error("resolve", ex);
                throw;
            }
        }
    }
}
