/*
 * Carries whether a dwell progress reached completion before it ended.
 */
using System;

public class CrossPromoProgressEventArgs : EventArgs
{
	public bool IsSuccess;

	public CrossPromoProgressEventArgs(bool isSuccess)
	{
		this.IsSuccess = isSuccess;
	}
}
