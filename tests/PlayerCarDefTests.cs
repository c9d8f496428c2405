/*
 * Checks that PlayerCarDef builds stats and price from the car index and saves paint, wheels,
 * upgrades and ownership under that index, so a new instance for the same index reads them back.
 */
using UnityEngine;
using Xunit;

public class PlayerCarDefTests : EngineTest
{
	[Fact]
	public void StatsAndPricesFollowTheCarIndex()
	{
		PlayerCarDef first = new PlayerCarDef(0);
		PlayerCarDef last = new PlayerCarDef(12);
		Assert.Equal(0, first.price);
		Assert.Equal(150000, last.price);
		Assert.True(last.isNew);
		Assert.True(last.speed > first.speed);
	}

	[Fact]
	public void PaintWheelsUpgradesAndPurchaseAreSavedPerCar()
	{
		PlayerCarDef car = new PlayerCarDef(3);
		car.bodyColorIndex = 2;
		car.wheelIndex = 4;
		car.acceUpgrade = 0.05f;
		car.isBuyed = true;
		car.save();
		PlayerCarDef again = new PlayerCarDef(3);
		Assert.Equal(2, again.bodyColorIndex);
		Assert.Equal(4, again.wheelIndex);
		Assert.Equal(0.05f, again.acceUpgrade, 4);
		Assert.True(again.isBuyed);
		Assert.False(new PlayerCarDef(4).isBuyed);
	}
}
