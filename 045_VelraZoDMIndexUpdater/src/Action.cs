/*
 * Power-of-two flag values, so several actions can be combined and tested bitwise in one value.
 */
using System;

namespace VelraZo.DMIndexUpdater
{
	[Flags]
	enum Action
	{
		None = 0,
		Silent = 1,
		Today = 2,
		DateRangeStartOnly = 4,
		DateRangeStartAndEnd = 8,
		DocType = 16,
		MaxHits = 32,
		Help = 64,
		HelpVerbose  = 128
	};
}
