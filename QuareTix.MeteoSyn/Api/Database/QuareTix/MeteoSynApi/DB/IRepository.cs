/*
 * Internal read contract for boundings, countries sorted by a language code defaulting to "deu",
 * and a country's locations.
 */
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api.Database.QuareTix.MeteoSynApi.DB
{
  internal interface IRepository
  {
    List<Bounding> GetBoundings();
    List<Country> GetCountries(string sortLang = "deu");
    List<Location> GetLocations(string country);
  }
}
