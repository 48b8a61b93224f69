/// <summary>
/// The reference that the Spread line is measured from: the alligator teeth (WISE) or the 800 EMA
/// (INSTITUTION).
/// </summary>
public enum eWilliamsEMA8001
{
    WISE,
    INSTITUTION
}
