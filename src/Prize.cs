using System;

/// <summary>
/// One bonus prize: coins, a costume or hearts. Unused parts are 0 or Costume.None.
/// </summary>
[Serializable]
public class Prize
{
    public int m_coinPrize;
    public Costume m_costumePrize;
    public int m_heartPrize;
}
