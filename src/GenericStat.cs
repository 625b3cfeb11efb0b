/// <summary>
/// One row of a stats box: StatFormat is "normal" or "time".
/// </summary>
public class GenericStat {
	public string StatName;
	public float StatValue;
	public string StatFormat;
}
