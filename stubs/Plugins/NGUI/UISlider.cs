// Stand-in for NGUI's UISlider: a progress bar the player drags; setting value moves it.
public class UISlider : UIProgressBar
{
}
