/*
 * Two story states; numbering from 1 leaves the default 0 naming neither.
 */
namespace com.torvinex.wolf.newsconfig
{
	public enum NewsFeedStoryStatus
	{
		ready = 1,
		live = 2
	}
}
