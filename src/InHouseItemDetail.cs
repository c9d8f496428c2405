/*
 * Holds an in-house item's link and two icon strings. Newtonsoft.Json attributes map these to
 * private fields, which are exposed through getters and setters.
 */
using Newtonsoft.Json;

public class InHouseItemDetail
{
    [JsonProperty("inhouse_url")]
    private string inhouseUrl;

    [JsonProperty("inhouse_icon")]
    private string inhouseIcon;

    [JsonProperty("inhouse_icon_hoover")]
    private string inhouseIconHoover;

    /// <summary>
    /// Lets the serializer create an instance before it sets the fields.
    /// </summary>
    public InHouseItemDetail() { }

    public string getInhouseUrl()
	{
        return inhouseUrl;
    }

    public void setInhouseUrl(string inhouseUrl)
	{
        this.inhouseUrl = inhouseUrl;
    }

    public string getInhouseIcon()
	{
        return inhouseIcon;
    }

    public void setInhouseIcon(string inhouseIcon)
	{
        this.inhouseIcon = inhouseIcon;
    }

    public string getInhouseIconHoover()
	{
        return inhouseIconHoover;
    }

    public void setInhouseIconHoover(string inhouseIconHoover)
	{
        this.inhouseIconHoover = inhouseIconHoover;
    }

}
