// Stand-in for the UniRate plug-in's UniRateMarketType: the store whose rating page the prompt opens.
namespace Com.SelmeTor.Game.Tower_Defense_Sniper_Strike
{
	public enum UniRateMarketType
	{
		GooglePlay
	}
}
