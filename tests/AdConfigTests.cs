/*
 * Checks the built-in advert configuration, the weighted advertiser pick, and the JSON shape of
 * client requests and server responses, all by direct calls without running any frames.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xunit;

public class AdConfigTests : EngineTest
{
	[Fact]
	public void DefaultConfigReadsEveryAdvertType()
	{
		AdvertiseConfig config = JsonConvert.DeserializeObject<AdvertiseConfig>(GameData.DEFAULT_AD_CONFIG);
		AdvertiseItem inter = config.getAdvertiseItemByType("Interstail");
		Assert.True(inter.getDisplayStatus());
		Assert.Equal("1,2", inter.getDisplayPattern());
		Assert.Equal(50, inter.getAdvertiserByName("Facebook").getDisplayPercentage());
		Assert.False(inter.getAdvertiserByName("AppLovin").getDisplayStatus());
		Assert.True(config.getAdvertiseItemByType("Reward").getAdvertiserItems()[0].getSoftMode());
		Assert.Equal(2, config.getAdvertiseItemByType("InHouseGameOver").getInHouseDetailList().Count);
		// An advert type that is absent from the configuration yields null, not an empty item.
		Assert.Null(config.getAdvertiseItemByType("Missing"));
	}

	[Fact]
	public void WeightedPickNeverTakesAZeroWeightAndExcludeDropsByName()
	{
		List<AdvertiserItem> ads = new List<AdvertiserItem> {
			new AdvertiserItem("ADMob", "x", 0, true, false, false),
			new AdvertiserItem("Facebook", "x", 100, true, false, false),
		};
		// The first advertiser has weight 0, so all fifty picks in a row must return the other
		// one.
		for (int i = 0; i < 50; i++)
			Assert.Equal("Facebook", AdHelper.getWeightedRandomAd(ads).getName());
		ads.Add(new AdvertiserItem("AppLovin", "x", 100, true, false, false));
		// The list holds two entries after the exclude call, so the call removes the named
		// advertiser from the list passed in. Of the two entries left, only the one with weight
		// 100 can be picked.
		Assert.Equal("AppLovin", AdHelper.getWeightedRandomAdWithExclude(ads, "Facebook").getName());
		Assert.Equal(2, ads.Count);
	}

	[Fact]
	public void RequestWritesCommandByNameAndResponseKeepsFailureDefault()
	{
		ClientRequest req = new ClientRequest(15);
		req.setCommand(RequestCommand.ADVERTISE_CODE);
		req.setPackageName("pkg");
		// Fields serialise in the order c, pck, curl, vc. The command is written as its enum name,
		// and an unset curl is written as null.
		Assert.Equal("{\"c\":\"ADVERTISE_CODE\",\"pck\":\"pkg\",\"curl\":null,\"vc\":15}", JsonConvert.SerializeObject(req));
		Assert.NotEqual(ResponseMessage.OK, new ServerResponse(false).getMessage());
		Assert.True(new ServerResponse(true, "d").isSuccess());
		ServerResponse fromError = new EResponseMessage(ResponseMessage.OK).createResponse();
		Assert.True(fromError.isSuccess());
		Assert.Equal("0", fromError.getData());
		ServerResponse parsed = JsonConvert.DeserializeObject<ServerResponse>("{\"i\":7,\"s\":true,\"m\":1,\"d\":\"data\"}");
		Assert.Equal(7, parsed.getClientRequestId());
		Assert.Equal("data", parsed.getData());
	}
}
