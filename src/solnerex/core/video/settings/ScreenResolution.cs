/*
 * A width and height compared by value. FullScreens sorts by pixel count, so 1280 x 720 (921,600)
 * comes before 1920 x 1080 (2,073,600).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace solnerex.core.video.settings
{
	/// <summary>
	/// A screen size in pixels.
	/// </summary>
	public struct ScreenResolution : IEquatable<ScreenResolution>
	{
		public readonly int Width;
		public readonly int Height;

		public ScreenResolution(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public static ScreenResolution Current => new ScreenResolution(Screen.width, Screen.height);

		/// <summary>
		/// The display's full-screen sizes, smallest first.
		/// </summary>
		public static IEnumerable<ScreenResolution> FullScreens =>
			Screen.resolutions.Select(r => new ScreenResolution(r.width, r.height)).Distinct().OrderBy(r => r.Width * r.Height);

		/// <summary>
		/// Equality on both sides, with the matching hash, lets FullScreens' Distinct merge Unity
		/// resolutions of the same size that differ only in refresh rate.
		/// </summary>
		public bool Equals(ScreenResolution other) => Width == other.Width && Height == other.Height;

		public override bool Equals(object obj) => obj is ScreenResolution other && Equals(other);

		public override int GetHashCode() => HashCode.Combine(Width, Height);

		public static bool operator ==(ScreenResolution a, ScreenResolution b) => a.Equals(b);

		public static bool operator !=(ScreenResolution a, ScreenResolution b) => !a.Equals(b);
	}
}
