using UnityEngine;

/// <summary>
/// Applies the project's quality levels.
/// </summary>
public static class QualityUtil
{
	/// <summary>
	/// Applies the level when the project has it; false otherwise.
	/// </summary>
	public static bool Apply(int level, bool applyExpensiveChanges)
	{
		if (level < 0 || level >= QualitySettings.names.Length)
		{
			return false;
		}
		QualitySettings.SetQualityLevel(level, applyExpensiveChanges);
		return true;
	}
}
