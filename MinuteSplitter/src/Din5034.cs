using System;
using System.Collections.Generic;
using System.Linq;

namespace MinuteSplitter
{
    class Din5034 : SunPositionCalculator
    {
        private LocationInfo _locationInfo;
        private TimeInfo _timeInfo;
        
        /// <summary>
        /// used to store already calculated values, based on day
        /// </summary>
        private double einstrahlungExtrateristisch;
        private double deklination;
        private double zgl;
        private double cosDeklination;
        private double sinDeklination;

        private double dayOfYearMemory;

        /// <summary>
        /// Solar constant
        /// </summary>
        private double SolarKonstante = 1367; //W/m²

        /// <summary>
        /// offsets of the breiten grad and the laengengrad pendulations
        /// </summary>
        private double offset;
        private double sinBreitenGrad;
        private double cosBreitenGrad;

        public Din5034(LocationInfo locInfo)
        {
            _locationInfo = locInfo;

            _timeInfo = new TimeInfo();
            var breitenGradInGrad = _locationInfo.Latitude;
            var laengenGrad = _locationInfo.Longitude;
            var breitenGrad = 2.0 * Math.PI * breitenGradInGrad / 360.0;

            var lgGrad = laengenGrad;
            var laengenGradInGrad = 2.0 * Math.PI * lgGrad / 360;

            sinBreitenGrad = Math.Sin(breitenGrad);
            cosBreitenGrad = Math.Cos(breitenGrad);

            offset = OffSetZeitZone(-_locationInfo.Timezone, -laengenGradInGrad);
        }

        /// <summary>
        /// Simulation of the steps
        /// </summary>
        /// <param name="simulationTime"></param>
        /// <param name="stepSize"></param>
        /// <returns></returns>
        protected override SunPosition SimulateTimeStep(double simulationTime, double stepSize)
        {
            var simulationTimeGrad = simulationTime + stepSize/2;
            var hour = _timeInfo.Hour(simulationTimeGrad);
            var minute = _timeInfo.Minute(simulationTimeGrad);
            var day = _timeInfo.DayOfYear(simulationTimeGrad);

            if (day != dayOfYearMemory)
            {
                dayOfYearMemory = day;
                DayValues(day);
            }

            //das DIN Dokument ist hier nicht sehr gut formuliert
            //durch Eingabe der echten Uhrzeit ist die Eingabe der auf die Abweichungen angepassten Zeit nicht notwendig
            var mitteleOrtszeit = hour + minute/60.0 + offset;

            var hoehenWinkel = Hoehenwinkel(mitteleOrtszeit, zgl, cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination);
            var azimutSonneWinkel = AzimutSonne(hoehenWinkel, mitteleOrtszeit, zgl, sinBreitenGrad, cosBreitenGrad,
                                                sinDeklination);
            return new SunPosition
                {
                    Elevation = hoehenWinkel,
                    Azimut = azimutSonneWinkel,
                    ExtraTerrestric = einstrahlungExtrateristisch,
                };
        }

        /// <summary>
        /// Gets values from day angle to declination angle and ZGL
        /// </summary>
        /// <param name="day"></param>
        private void DayValues(int day)
        {
            // Einstrahlung am oberen Rand der Atmosphäre
            einstrahlungExtrateristisch = SolarKonstante * (1.0 + 0.033 * Math.Cos(2.0 * Math.PI * day / 365.0));
            double dayAngle;
            deklination = Deklination(day, out dayAngle);
            zgl = ZGL(dayAngle);
            cosDeklination = Math.Cos(deklination);
            sinDeklination = Math.Sin(deklination);
        }

        /// <summary>
        /// Der Sinus der Deklination beschreibt den Winkel der Erdrotation zum aktuellen Sonnenstand
        /// </summary>
        /// <param name="day"></param>
        /// <param name="dayAngle"></param>
        /// <returns></returns>
        private double Deklination(int day, out double dayAngle)
        {
            // Zuerst wird der Tageswinkel gebildet, der den Erdumlauf in 365 Tage unterteilt
            dayAngle = (day * 2 * Math.PI) / 365; //360 degree in 365 days
            // Die Deklination oder der Abweichungswinkel der Sonne von der Erdäquatorebene
            return (0.3948 - 23.2559 * Math.Cos(dayAngle + 9.1 * Math.PI / 180.0) -
                    0.3915 * Math.Cos(2.0 * dayAngle + 5.4 * Math.PI / 180.0) -
                    0.1764 * Math.Cos(3.0 * dayAngle + 26.0 * Math.PI / 180.0)) * Math.PI / 180.0;
        }

        /// <summary>
        /// Azimut der Sonne
        /// </summary>
        /// <param name="hSonne">Sonnenhöhenwinkel</param>
        /// <param name="MOZ">Mittlere Ortszeit</param>
        /// <param name="zgl">Zeitgleichung</param>
        /// <param name="sinBreitenGrad">sinus des Breitengrades</param>
        /// <param name="cosBreitenGrad">cosinus des Breitengrad</param>
        /// <param name="sinDeklination">sinus der Deklination</param>
        /// <returns></returns>
        private double AzimutSonne(double hSonne, double MOZ, double zgl, double sinBreitenGrad,       // Forenwerte einsetzen: hSonne[rad], MOZ = mittlere Ortszeit, Breitengrad[rad]
                                   double cosBreitenGrad, double sinDeklination)
        {
            double azimutSonneWinkel;
            if ((MOZ + zgl) <= 12)
            {
                azimutSonneWinkel = Math.PI -
                                    Math.Acos((Math.Sin(hSonne)*sinBreitenGrad - sinDeklination)/
                                              (Math.Cos(hSonne)*cosBreitenGrad));
            }
                // linker halbkreis. Wir fahren von Ost nach West, von den Tagstunden 0..24
            else
            {
                azimutSonneWinkel = Math.PI +
                                    Math.Acos((Math.Sin(hSonne)*sinBreitenGrad - sinDeklination)/
                                              (Math.Cos(hSonne)*cosBreitenGrad));
            }

            return azimutSonneWinkel;
        }

        /// <summary>
        /// Wahre Ortszeit (ZGL für Zeitgleichung)
        /// </summary>
        /// <param name="dayAngle">irgendwie mit dem Tag verknüpft im geschlossenen Polynom</param>
        /// <returns></returns>
        private double ZGL(double dayAngle)
        {
            return (0.0066 + 7.3525 * Math.Cos(dayAngle + 85.9 * Math.PI / 180.0) +
                    9.9359 * Math.Cos(2.0 * dayAngle + 108.9 * Math.PI / 180.0) +
                    0.3387 * Math.Cos(3.0 * dayAngle + 105.2 * Math.PI / 180.0)) / 60.0;
        }

        /// <summary>
        /// hier wird der Offset berechnet, der den Unterschied von Ortszeit und Uhrzeit bestimmt
        /// </summary>
        /// <param name="zeitZone"></param>
        /// <param name="laengenGrad"></param>
        /// <returns></returns>
        private double OffSetZeitZone(double zeitZone, double laengenGrad)
        {
            return zeitZone - (laengenGrad/0.261799388);
        }

        /// <summary>
        /// Sonnenhöhenwinkel aus dem Stundenwinkel
        /// </summary>
        /// <param name="cosBreitenGrad"></param>
        /// <param name="cosDeklination"></param>
        /// <param name="sinBreitenGrad"></param>
        /// <param name="sinDeklination"></param>
        /// <param name="stundenwinkel"></param>
        /// <returns></returns>
        private double Hoehenwinkel(double cosBreitenGrad, double cosDeklination, double sinBreitenGrad,
                                    double sinDeklination, double stundenwinkel)
        {
            var erg = cosBreitenGrad*cosDeklination*Math.Cos(stundenwinkel) + sinBreitenGrad*sinDeklination;
            return Math.Asin(erg);
        }

        /// <summary>
        /// Sonnenhöhenwinkel aus mittlerer Ortszeit und Zeitgleichung.
        /// </summary>
        /// <param name="MOZ">Mittlere Ortszeit</param>
        /// <param name="zgl">Zeitgleichung</param>
        /// <param name="cosBreitenGrad">cosinus des Breitengrad</param>
        /// <param name="cosDeklination">cosinus der Deklination</param>
        /// <param name="sinBreitenGrad">sinus des Breitengrades</param>
        /// <param name="sinDeklination">sinus der Deklination</param>
        /// <returns></returns>
        private double Hoehenwinkel(double MOZ, double zgl, double cosBreitenGrad, double cosDeklination,
                                    double sinBreitenGrad, double sinDeklination)
        {
            var sonnenstundenwinkel = Stundenwinkel(MOZ, zgl);
            return Hoehenwinkel(cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination, sonnenstundenwinkel);
        }

        /// <summary>
        /// Sonnenstundenwinkel. 0° um 12 Uhr Mittags
        /// </summary>
        /// <param name="MOZ">Mittlere Ortszeit</param>
        /// <param name="ZGL">Wahre Ortszeit</param>
        /// <returns></returns>
        private double Stundenwinkel(double MOZ, double ZGL)
        {
            return (12.0 - (MOZ + ZGL))*2*Math.PI/24;
        }

        /// <summary>
        /// Der Stundewinkel auf 0 eingestellt.
        /// </summary>
        /// <param name="cosBreitenGrad"></param>
        /// <param name="cosDeklination"></param>
        /// <param name="sinBreitenGrad"></param>
        /// <param name="sinDeklination"></param>
        /// <returns></returns>
        private double Hoehenwinkel(double cosBreitenGrad, double cosDeklination, double sinBreitenGrad,
                                    double sinDeklination)
        {
            return Hoehenwinkel(cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination, 0);
        }

        private double Hoehenwinkel(double breitenGrad, int day)
        {
            double dayAngle;
            var declination = Deklination(day, out dayAngle);

            var cosBreitenGrad = Math.Cos(breitenGrad);
            var sinBreitenGrad = Math.Sin(breitenGrad);
            var cosDeklination = Math.Cos(declination);
            var sinDeklination = Math.Sin(declination);

            return Hoehenwinkel(cosBreitenGrad, cosDeklination, sinBreitenGrad, sinDeklination);
        }

        private List<double[]> HoehenwinkelFuer24h(double breitenGrad, int day)
        {
            var result = new List<double[]>();

            double dayAngle;
            var declination = Deklination(day, out dayAngle);
            var zgl = ZGL(dayAngle);

            var cosBreitenGrad = Math.Cos(breitenGrad);
            var sinBreitenGrad = Math.Sin(breitenGrad);
            var cosDeklination = Math.Cos(declination);
            var sinDeklination = Math.Sin(declination);


            for (var mozgrad = 0.0; mozgrad <= 24; mozgrad += 0.05)
            {
                var sonnenPositionen = new double[2];

                sonnenPositionen[1] = Hoehenwinkel(mozgrad, zgl, cosBreitenGrad, cosDeklination, sinBreitenGrad,
                                                   sinDeklination);
                sonnenPositionen[0] = AzimutSonne(sonnenPositionen[1], mozgrad, zgl, sinBreitenGrad, cosBreitenGrad,
                                                  sinDeklination);
                result.Add(sonnenPositionen);
            }
            //ich nehme nur die, die über Null Grad stehen
            return result.FindAll(v => v[1] >= 0).ToList();
        }

    }
}
