/*
 * An internal enum that separates tutorial progress (0) from campaign progress.
 */
namespace gamelib.ui
{
	enum ProgressType {
		Tutorial = 0, Campaign
	};
}
