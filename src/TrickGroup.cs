/*
 * Values Standing (0), Sitting (1) and Laying (2); an unset field reads as Standing.
 */
namespace Zalvevex
{
	public enum TrickGroup
	{
		Standing,
		Sitting,
		Laying
	}
}
