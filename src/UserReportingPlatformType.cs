/*
 * Serializable platform choice: Default is 0 and Async is 1.
 */
using System;

[Serializable]
public enum UserReportingPlatformType
{
	Default,
	Async
}
