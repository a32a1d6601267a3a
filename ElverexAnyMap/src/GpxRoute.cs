/*
 * A named, coloured route that holds an ordered list of GpxWaypoint points.
 */
using System.Collections.Generic;

namespace Elverex.AnyMap
{
	public class GpxRoute
	{
		public GpxRoute ()
		{
			// Created here so the list starts non-null; callers add to it because its setter is
			// private.
			Points = new List<GpxWaypoint>();
		}

		public GpxTrackColour Colour { get; set; }
		public string Name { get; set; }

		public List<GpxWaypoint> Points { get; private set; }
	}
}
