/*
 * Shared API types: a progress-callback delegate whose argument type comes from
 * BrideDex.MinuteSplitter, ten sort-language codes, and unit enums for irradiation output,
 * irradiation import and temperature.
 */
using BrideDex.MinuteSplitter;

namespace QuareTix.MeteoSyn.Api
{
	public delegate void ProgressEventType(object sender, ProgressEventArgs args);


	public enum Sortlanguage
    {
		Deu,
        Fra,
        Ita,
        Esp,
        Eng,
        Rus,
        Pol,
        Por,
		Ces,
        Tur
    }

	public enum IrradiationUnit
	{
		Wh_m2,
        Whd_m2,
        kWhd_m2,
        kJd_m2,
		MJ_m2,
		W_m2
	}
	public enum IrradiationImportUnit
	{
		Whd_m2,
		kWhd_m2,
		kWhm_m2,
		MJ_m2,
		W_m2
	}

    public enum TemperatureUnit
    {
        DefaultValue999,
        Celsius,
        Fahrenheit,
    }
}
