// Stand-in for 2D Toolkit's tk2dUIProgressBar: a bar filled to Value (0..1).
public class tk2dUIProgressBar : tk2dUIBaseItemControl
{
	public float Value { get; set; }
}
