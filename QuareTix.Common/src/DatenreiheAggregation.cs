using System.Linq;


namespace QuareTix.Common
{   
    /// <summary>
    /// Methoden zur Aggrgegierung einer Datenreihe (z.B. auf Tages-, Monats- oder Jahreswerte).
    /// </summary>
    public enum DatenreiheAggregation
    {        
        None,      // Verzicht auf Aggregierung - egal welches Zeitintervall die Datenmenge hat.
        
        Min,       // Minimum            - z.B. für Anfangstemperaturen der Schichten zu Beginn eines Tages, etc.
        Max,       // Maximum            - z.B. für Kollektorfeldtemperaturen, Kollektorfeldrücke
        Sum,       // Summenbildung      - nur zulässig, wenn ohne Zeitgewichtung (nach vorheriger Skalierung mit Zeitdifferenzen) gerechnet
        Average,   // Durchschnitt       - z.B. für Umgebungstemperaturen, mit Zeitgewichtung irrelevant, da diese per Definition bzw. Messintervall konstant ist        
    }

    /// <summary>
    /// Zeitintervall für die Datenreihe.
    /// </summary>
    public enum Intervall
    {
        Jahr,
        Monat,
        Woche,
        Tag,
        Stunde,
        Minute,
        Sekunde,
    }
}
