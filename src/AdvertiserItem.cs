/*
 * Holds one advertiser entry that is read from or written to JSON. Newtonsoft.Json maps each
 * snake_case key onto a private field through its JsonProperty attribute. The Java-style getters
 * and setters expose those fields to the rest of the program.
 */
using Newtonsoft.Json;

public class AdvertiserItem
{
	
	
	[JsonProperty("name")]
    private string name;
	
	[JsonProperty("init_id")]
    private string initID;
	
	/// <summary>
	/// Stored as a plain int; nothing here limits it to a percentage range, so callers must check
	/// the value themselves.
	/// </summary>
	[JsonProperty("display_percentage")]
    private int displayPercentage;
	
	[JsonProperty("display_status")]
    private bool displayStatus;
	
	[JsonProperty("soft_mode")]
    private bool softMode;
	
	[JsonProperty("hard_mode")]
    private bool hardMode;

	
    /// <summary>
    /// Newtonsoft.Json can build an instance through this constructor and then fill the attributed
    /// private fields. Until then the fields keep their defaults: null strings, 0 and false.
    /// </summary>
    public AdvertiserItem(){}
	
	public AdvertiserItem(string name, string initID, int displayPercentage, bool displayStatus, bool softMode, bool hardMode)
	{
        this.name = name;
        this.initID = initID;
        this.displayPercentage = displayPercentage;
        this.displayStatus = displayStatus;
        this.softMode = softMode;
        this.hardMode = hardMode;
    }
	
	public bool getSoftMode()
	{
        return softMode;
    }

    public void setSoftMode(bool softMode)
	{
        this.softMode = softMode;
    }

    public bool getHardMode()
	{
        return hardMode;
    }

    public void setHardMode(bool hardMode)
	{
        this.hardMode = hardMode;
    }

    public bool getDisplayStatus()
	{
        return displayStatus;
    }

    public void setDisplayStatus(bool displayStatus)
	{
        this.displayStatus = displayStatus;
    }

    public string getName()
	{
        return name;
    }

    public void setName(string name)
	{
        this.name = name;
    }

    public string getInitID()
	{
        return initID;
    }

    public void setInitID(string initID)
	{
        this.initID = initID;
    }

    public int getDisplayPercentage()
	{
        return displayPercentage;
    }

    public void setDisplayPercentage(int displayPercentage)
	{
        this.displayPercentage = displayPercentage;
    }

}
