/*
 * Implements the account source interface with a Request method that does nothing.
 */
using AsmodeeNet.User;
using AsmodeeNet.User.UserBrowser;

namespace iron.account
{
	public class AsmodeeAccountSource : solnerex.core.IAccountSource
	{
		public void Request() 
        {
        }
	}
}
