/* Stand-in for the native Meteonorm 9 library (meteonorm.dll, its mn_* C API), answering the calls
   that MN9Wrapper (QuareTix.MeteoSyn/MN9) makes. It holds no climate data base: it computes
   one year of hourly values (8760, local standard time) from the position it is given:
   - global horizontal irradiance: clear-sky irradiance from the sun's position (Haurwitz), times a
     clear-sky index per month from the latitude and a day-to-day variation; when monthly values are
     imported (mean daily sums in Wh/m2), each month is scaled to meet them;
   - temperature: a yearly mean and seasonal swing from the latitude, a daily cycle whose range grows
     with the day's clear-sky index;
   - relative humidity: from the temperature, with the dew point near the day's minimum;
   - wind speed: a mean from the latitude, varied per day, strongest in the afternoon.
   The time zone is the longitude's (15 degrees an hour); altitude is not known to it (0 m). The day-
   to-day variation is pseudo-random, seeded from the position, so one place always gives one year.
   Layouts follow OriginalMethodsAndClasses.cs (x86-64). Built with gcc by meteonorm.csproj. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define HOURS 8760
#define PI 3.14159265358979323846

typedef enum
{
    MN_OK = 0, MN_INTERNAL_ERROR = 1, MN_NOT_INITIALIZED = 2, MN_INITIALIZATION_FAILED = 3,
    MN_COMPUTATION_FAILED = 4, MN_INPUT_UNDEFINED = 5, MN_INPUT_INVALID = 6, MN_VALUES_UNDEFINED = 7,
    MN_VALUES_INVALID = 8, MN_LATITUDE_UNDEFINED = 9, MN_LATITUDE_OUT_OF_RANGE = 10,
    MN_LONGITUDE_UNDEFINED = 11, MN_LONGITUDE_OUT_OF_RANGE = 12
} MnStatus;

typedef struct { int status; char message[2000]; } MnError;
typedef struct { char commit[100]; char build_date[100]; } MnVersion;
typedef struct { size_t n; float *values; } MnValues;
typedef struct { MnError error; double offset; } MnTimeZone;

typedef struct
{
    MnError error;
    double time_zone;
    double altitude;
    double horizon[360];
    int frequency;
    MnValues *global_horizontal_irradiance, *global_horizontal_irradiance_with_shading,
        *diffuse_horizontal_irradiance, *diffuse_horizontal_irradiance_with_shading,
        *direct_horizontal_irradiance, *direct_horizontal_irradiance_with_shading,
        *direct_normal_irradiance, *direct_normal_irradiance_with_shading,
        *global_tilted_irradiance, *global_tilted_irradiance_with_shading,
        *direct_tilted_irradiance, *direct_tilted_irradiance_with_shading,
        *diffuse_tilted_irradiance, *diffuse_tilted_irradiance_with_shading,
        *pv_production, *pv_production_with_shading, *global_extraterrestrial_irradiance,
        *global_clear_sky_irradiance, *downwelling_longwave_irradiance, *temperature,
        *dew_point_temperature, *wet_bulb_temperature, *surface_temperature, *relative_humidity,
        *wind_speed, *wind_direction, *linke_turbidity_factor, *precipitation, *pressure,
        *solar_azimuth, *solar_elevation, *albedo, *cloud_cover, *photo_active_irradiance,
        *snow_depth, *mixing_ratio;
    int start_year_of_irradiance_period_of_nearest_station;
    int end_year_of_irradiance_period_of_nearest_station;
    double irradiance_station_data_weight;
    double uncertainty_of_irradiance_estimation;
    double uncertainty_of_temperature_estimation;
    double irradiance_year_to_year_variability;
    int irradiance_yearly_poe10;
    int irradiance_yearly_poe90;
} MnResult;

typedef struct
{
    double latitude, longitude;
    int has_latitude, has_longitude;
    int situation;
    int frequency;
    MnValues *monthly_ghi;
} MnInput;

static const int days_in_month[12] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

static char data_path[4096];
static int initialized;

static MnError make_error(int status, const char *message)
{
    MnError e;
    memset(&e, 0, sizeof e);
    e.status = status;
    snprintf(e.message, sizeof e.message, "%s", message);
    return e;
}

static int is_folder(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

/* The wrapper hands on Windows paths, where backslashes are folder separators: a path that is no
   folder as it stands is tried with them as slashes. */
static void to_local_path(const char *in, char *out, size_t size)
{
    size_t i;
    snprintf(out, size, "%s", in);
    if (is_folder(out)) return;
    for (i = 0; out[i] != 0; i++)
        if (out[i] == '\\') out[i] = '/';
}

MnError mn_init(const char *key, const char *path)
{
    char local[sizeof data_path];
    (void)key;

    if (path == NULL || path[0] == 0)
        return make_error(MN_INITIALIZATION_FAILED, "no data path given");
    to_local_path(path, local, sizeof local);
    if (initialized)
        return strcmp(local, data_path) == 0
            ? make_error(MN_OK, "")
            : make_error(MN_INITIALIZATION_FAILED, "already initialized with different data path");
    if (!is_folder(local))
        return make_error(MN_INITIALIZATION_FAILED, "data path is not a folder");

    snprintf(data_path, sizeof data_path, "%s", local);
    initialized = 1;
    return make_error(MN_OK, "");
}

void mn_deinit(void)
{
    initialized = 0;
    data_path[0] = 0;
}

MnVersion mn_get_version(void)
{
    MnVersion v;
    memset(&v, 0, sizeof v);
    snprintf(v.commit, sizeof v.commit, "stubs/meteonorm");
    snprintf(v.build_date, sizeof v.build_date, "%s", __DATE__);
    return v;
}

void *mn_input_new(void)
{
    return calloc(1, sizeof(MnInput));
}

void mn_input_free(void *input)
{
    free(input);
}

int mn_input_set_latitude(void *input, double latitude)
{
    MnInput *in = input;
    if (in == NULL) return MN_INPUT_UNDEFINED;
    if (!(latitude >= -90 && latitude <= 90)) return MN_LATITUDE_OUT_OF_RANGE;
    in->latitude = latitude;
    in->has_latitude = 1;
    return MN_OK;
}

int mn_input_set_longitude(void *input, double longitude)
{
    MnInput *in = input;
    if (in == NULL) return MN_INPUT_UNDEFINED;
    if (!(longitude >= -180 && longitude <= 180)) return MN_LONGITUDE_OUT_OF_RANGE;
    in->longitude = longitude;
    in->has_longitude = 1;
    return MN_OK;
}

int mn_input_set_situation(void *input, int situation)
{
    MnInput *in = input;
    if (in == NULL) return MN_INPUT_UNDEFINED;
    if (situation < 0 || situation > 13) return MN_INPUT_INVALID;
    in->situation = situation;
    return MN_OK;
}

int mn_input_set_frequency(void *input, int frequency)
{
    MnInput *in = input;
    if (in == NULL) return MN_INPUT_UNDEFINED;
    if (frequency != 0 && frequency != 1) return MN_INPUT_INVALID;
    in->frequency = frequency;
    return MN_OK;
}

static MnValues *values_alloc(size_t n)
{
    MnValues *v = malloc(sizeof *v);
    if (v == NULL) return NULL;
    v->n = n;
    v->values = calloc(n, sizeof(float));
    if (v->values == NULL) { free(v); return NULL; }
    return v;
}

static void values_free(MnValues *v)
{
    if (v == NULL) return;
    free(v->values);
    free(v);
}

MnValues *mn_values_new(const float *values, size_t n)
{
    MnValues *v = values_alloc(n);
    if (v != NULL && values != NULL)
        memcpy(v->values, values, n * sizeof(float));
    return v;
}

/* Twelve mean daily sums of the months in Wh/m2; a month's mean irradiance can't pass the solar
   constant's 32.8 kWh/m2 a day. */
int mn_input_set_imported_monthly_global_horizontal_irradiance(void *input, MnValues *values)
{
    MnInput *in = input;
    size_t m;
    if (in == NULL) return MN_INPUT_UNDEFINED;
    if (values == NULL || values->values == NULL) return MN_VALUES_UNDEFINED;
    if (values->n != 12) return MN_VALUES_INVALID;
    for (m = 0; m < 12; m++)
        if (!(values->values[m] > 0 && values->values[m] < 32800)) return MN_VALUES_INVALID;
    in->monthly_ghi = values;
    return MN_OK;
}

/* Pseudo-random numbers (xorshift64*), seeded from the position. */
static double rng_uniform(uint64_t *state)
{
    *state ^= *state >> 12;
    *state ^= *state << 25;
    *state ^= *state >> 27;
    return (double)((*state * 2685821657736338717ULL) >> 11) / 9007199254740992.0;
}

/* Near-normal, mean 0, deviation 1 (sum of twelve uniforms). */
static double rng_normal(uint64_t *state)
{
    double s = 0;
    int i;
    for (i = 0; i < 12; i++) s += rng_uniform(state);
    return s - 6;
}

static double time_zone_of(double longitude)
{
    return floor(longitude / 15.0 + 0.5);
}

/* Day of the year (0..364) on which the month's middle falls. */
static int month_of_day(int day)
{
    int m = 0, first = 0;
    while (m < 11 && day >= first + days_in_month[m]) first += days_in_month[m++];
    return m;
}

/* Cosine of the sun's zenith angle at the middle of the hour that begins at `hour` local standard
   time of `day` (0 = 1 January). */
static double cos_zenith(double lat, double lon, double tz, int day, int hour)
{
    double g = 2 * PI * day / 365.0;
    double decl = 0.006918 - 0.399912 * cos(g) + 0.070257 * sin(g) - 0.006758 * cos(2 * g)
        + 0.000907 * sin(2 * g) - 0.002697 * cos(3 * g) + 0.00148 * sin(3 * g);
    double eot = 229.18 * (0.000075 + 0.001868 * cos(g) - 0.032077 * sin(g) - 0.014615 * cos(2 * g)
        - 0.040849 * sin(2 * g));
    double solar_time = hour + 0.5 + (lon - 15 * tz) / 15.0 + eot / 60.0;
    double hour_angle = (solar_time - 12) * 15 * PI / 180;
    double phi = lat * PI / 180;
    return sin(phi) * sin(decl) + cos(phi) * cos(decl) * cos(hour_angle);
}

/* Share of the clear-sky irradiance that reaches the ground in the mean, by latitude and month:
   highest in the subtropical dry belts, lower in the cloudy tropics and towards the poles, lower in
   the winter half of the year outside the tropics. */
static double clear_sky_index(double lat, int month)
{
    double a = fabs(lat);
    double k = 0.58 + 0.25 * exp(-pow((a - 28) / 16, 2)) - 0.08 * exp(-pow(a / 8, 2));
    double summer = cos(2 * PI * (month - (lat >= 0 ? 6 : 0)) / 12.0);
    k += 0.08 * summer * fmin(a, 60) / 60;
    if (a > 65) k -= 0.004 * (a - 65);
    return fmin(fmax(k, 0.25), 0.9);
}

MnResult *mn_compute(void *input)
{
    MnInput *in = input;
    MnResult *r = calloc(1, sizeof *r);
    double cs[HOURS], top[HOURS], kday[365], tmin[365];
    uint64_t rng;
    double lat, lon, tz, x = 0, t_mean, t_swing, wind_mean, ghi_sum = 0, month_sum[12] = { 0 };
    float *ghi, *temp, *rh, *wind;
    int d, h, i, m;

    if (r == NULL) return NULL;
    r->frequency = in != NULL ? in->frequency : 0;
    if (!initialized) { r->error = make_error(MN_NOT_INITIALIZED, "not initialized"); return r; }
    if (in == NULL) { r->error = make_error(MN_INPUT_UNDEFINED, "no input"); return r; }
    if (!in->has_latitude) { r->error = make_error(MN_LATITUDE_UNDEFINED, "latitude not set"); return r; }
    if (!in->has_longitude) { r->error = make_error(MN_LONGITUDE_UNDEFINED, "longitude not set"); return r; }
    if (in->frequency != 0)
    {
        r->error = make_error(MN_INPUT_INVALID, "only hourly values are computed by this stand-in");
        return r;
    }

    lat = in->latitude;
    lon = in->longitude;
    tz = time_zone_of(lon);
    rng = 0x9E3779B97F4A7C15ULL ^ ((uint64_t)llround((lat + 90) * 1e4) << 24)
        ^ (uint64_t)llround((lon + 180) * 1e4);

    r->global_horizontal_irradiance = values_alloc(HOURS);
    r->temperature = values_alloc(HOURS);
    r->relative_humidity = values_alloc(HOURS);
    r->wind_speed = values_alloc(HOURS);
    if (!r->global_horizontal_irradiance || !r->temperature || !r->relative_humidity || !r->wind_speed)
    {
        r->error = make_error(MN_INTERNAL_ERROR, "out of memory");
        return r;
    }
    ghi = r->global_horizontal_irradiance->values;
    temp = r->temperature->values;
    rh = r->relative_humidity->values;
    wind = r->wind_speed->values;

    /* Irradiance: clear sky times the day's index, which varies around the month's mean with some
       persistence from day to day. */
    for (d = 0; d < 365; d++)
    {
        double k = clear_sky_index(lat, month_of_day(d));
        double spread = 1.4 * k * (1 - k);
        x = 0.6 * x + 0.8 * rng_normal(&rng);
        kday[d] = fmin(fmax(k + spread * x, 0.08), 1.0);
        for (h = 0; h < 24; h++)
        {
            double cz = cos_zenith(lat, lon, tz, d, h);
            i = d * 24 + h;
            top[i] = cz > 0 ? 1367 * (1 + 0.033 * cos(2 * PI * (d + 1) / 365.0)) * cz : 0;
            cs[i] = cz > 0.01 ? 1098 * cz * exp(-0.057 / cz) : 0;
            ghi[i] = (float)fmin(cs[i] * kday[d] * (1 + 0.08 * rng_normal(&rng)), 1.05 * cs[i]);
            month_sum[month_of_day(d)] += ghi[i];
        }
    }
    if (in->monthly_ghi != NULL)
        for (d = 0; d < 365; d++)
        {
            m = month_of_day(d);
            double f = month_sum[m] > 0 ? in->monthly_ghi->values[m] * days_in_month[m] / month_sum[m] : 0;
            for (h = 0; h < 24; h++)
            {
                i = d * 24 + h;
                ghi[i] = (float)fmin(ghi[i] * f, top[i]);
            }
        }
    for (i = 0; i < HOURS; i++) ghi_sum += ghi[i];

    /* Temperature: yearly mean and half the summer-winter difference from the latitude; the warmest
       day falls a month after the solstice. Sunny days have a wider daily range. */
    t_mean = 27 - 0.0065 * lat * lat;
    t_swing = 1 + 0.16 * fabs(lat);
    x = 0;
    for (d = 0; d < 365; d++)
    {
        double warmest = lat >= 0 ? 200 : 17;
        double day_mean = t_mean + t_swing * cos(2 * PI * (d - warmest) / 365.0);
        double range = 3 + 9 * kday[d];
        x = 0.7 * x + 1.0 * rng_normal(&rng);
        day_mean += x;
        tmin[d] = day_mean - range / 2;
        for (h = 0; h < 24; h++)
            temp[d * 24 + h] = (float)(day_mean + range / 2 * cos(2 * PI * (h + 0.5 - 15) / 24));
    }

    /* Relative humidity: the dew point lies a little below the day's minimum, lower on sunny days
       (Magnus formula). */
    for (d = 0; d < 365; d++)
    {
        double dew = tmin[d] - 1 - 4 * kday[d];
        double e_dew = exp(17.62 * dew / (243.12 + dew));
        for (h = 0; h < 24; h++)
        {
            double t = temp[d * 24 + h];
            double v = 100 * e_dew / exp(17.62 * t / (243.12 + t));
            rh[d * 24 + h] = (float)fmin(fmax(v, 5), 100);
        }
    }

    /* Wind speed at 10 m in open land: a mean that grows away from the tropics, a day's factor, and
       a daily cycle with its peak in the afternoon. */
    wind_mean = 2.5 + 2.0 * fmin(fabs(lat), 60) / 60;
    for (d = 0; d < 365; d++)
    {
        double day_factor = fmax(0.2, 1 + 0.45 * rng_normal(&rng));
        for (h = 0; h < 24; h++)
        {
            double v = wind_mean * day_factor * (1 + 0.3 * cos(2 * PI * (h + 0.5 - 15) / 24))
                + 0.3 * rng_normal(&rng);
            wind[d * 24 + h] = (float)fmax(v, 0);
        }
    }

    r->error = make_error(MN_OK, "");
    r->time_zone = tz;
    r->altitude = 0;
    r->irradiance_station_data_weight = 0;
    r->uncertainty_of_irradiance_estimation = in->monthly_ghi != NULL ? 2 : 10;
    r->uncertainty_of_temperature_estimation = 2;
    r->irradiance_year_to_year_variability = 4;
    /* Yearly mean hourly irradiance exceeded in 10 % and 90 % of the years (normal distribution). */
    r->irradiance_yearly_poe10 = (int)lround(ghi_sum / HOURS * (1 + 1.2816 * 0.04));
    r->irradiance_yearly_poe90 = (int)lround(ghi_sum / HOURS * (1 - 1.2816 * 0.04));
    return r;
}

void mn_result_free(MnResult *r)
{
    if (r == NULL) return;
    values_free(r->global_horizontal_irradiance);
    values_free(r->temperature);
    values_free(r->relative_humidity);
    values_free(r->wind_speed);
    free(r);
}

MnTimeZone mn_get_time_zone(double lat, double lon)
{
    MnTimeZone t;
    memset(&t, 0, sizeof t);
    if (!initialized) t.error = make_error(MN_NOT_INITIALIZED, "not initialized");
    else if (!(lat >= -90 && lat <= 90)) t.error = make_error(MN_LATITUDE_OUT_OF_RANGE, "latitude out of range");
    else if (!(lon >= -180 && lon <= 180)) t.error = make_error(MN_LONGITUDE_OUT_OF_RANGE, "longitude out of range");
    else t.offset = time_zone_of(lon);
    return t;
}
