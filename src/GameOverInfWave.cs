/*
 * Awards 10 stars for each wave past the default count. It shows the calculation and logs the
 * gain.
 */
using System.Collections.Generic;

internal class GameOverInfWave : MainWindowScript
{
    public tk2dTextMesh prizeLabel;

    public void Init(int wave, int defaultWaveCount)
    {
        int iWavesOverWaveCount = wave - defaultWaveCount;
        // For example, wave 15 with a default of 12 gives 3 × 10 = 30.
        int iPrize = iWavesOverWaveCount * 10;
        prizeLabel.text = "Prize: " + iWavesOverWaveCount.ToString() + " x 10 = " + iPrize.ToString();
        ProfileService.instance.commonData.stars += iPrize;
        EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>() { { "summ", iPrize.ToString() }, { "target", "prize" } });
    }
}
