/*
 * Joins the command-line arguments with single spaces, hands the text to Process.Start as one file
 * name, and ignores any exception.
 */
using System;
using System.Diagnostics;

namespace SimpleExecute
{
	class SimpleExecute
	{
		[STAThread]
		static void Main( string[] args )
		{
			try
			{
				string cmdline = "";
				for( int i = 0; i < args.Length; ++i )
				{
					cmdline += (i == 0 ? "" : " ") + args[ i ];
				}
				// With no arguments, nothing is started.
				if( cmdline != "" )
				{
					Process.Start( cmdline );
				}
			}
			catch
			{
				// ignore errors
			}
		}
	}
}
