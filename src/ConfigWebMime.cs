using System;
using System.DirectoryServices;
using IISOle;
namespace ConfigWebMime
{

	/*****************************************************************/
	//ConfigWebMime
	//Configures a MimeMap as specified by the arguments
	//
	//Usage: ConfigWebMime ADD <extension> <contenttype>  or
	//       ConfigWebMime REMOVE <extension> <contenttype>
	//     <extension>- Associated extension.
	//     <contenttype>-Associated Content-Type (MIME).
	/*****************************************************************/

	class ConfigWebMime
	{
		/// <summary>
		/// Site 1 root of the local server; every add and remove targets this path, whatever the
		/// arguments.
		/// </summary>
		private const string Root = @"IIS://localhost/W3SVC/1/Root";

		//Define the operations Add or remove mimemap
		private enum opType
		{
			CREATE_MIME_TYPE,
			REMOVE_MIME_TYPE
		};

		//Define the variables
		opType Operation;
		/// <summary>
		/// Set only by ParseParms, and only when it returns true; DoAction must not run otherwise.
		/// </summary>
		string Extension, ContentType;

		// The main entry point for the application.
		[STAThread]
		static void Main(string[] args)
		{
			ConfigWebMime ConfigWebMime = new ConfigWebMime();

			try
			{
				//Handle parsing errors first
				if ((args.Length == 0) || (!ConfigWebMime.ParseParms(args)))
				{
					// Any wrong verb or argument count ends here with the usage text and no change
					// to the server.
					ConfigWebMime.ShowBanner();
					return;
				}
				//Once we have the parameters, do the action
				ConfigWebMime.DoAction();
			}
			catch (System.ApplicationException e)
			{
				//ApplicationExceptions are internal errors, so we can punt to a simpler handler.
				Console.WriteLine(e.Message);
			}
			catch (Exception e)
			{
				//Some other exception that this code doesn't have protection from
				Console.WriteLine(e.Message);
			}
		}

		void DoAction()
		{

			MimeMap newMimeMap = new MimeMap();
			// Operation is always one of the two values once parsing succeeds, so the default
			// branch is never reached.
			switch (Operation)
			{
				case opType.CREATE_MIME_TYPE:
					//Call the method to make the addition
					newMimeMap.AddType(Root, Extension, ContentType);
					break;
				case opType.REMOVE_MIME_TYPE:
					newMimeMap.RemoveType(Root, Extension, ContentType);
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// The verb match is exact and case-sensitive, so "add" is rejected. Exactly three
		/// arguments are needed; Operation may be set even when false is returned.
		/// </summary>
		bool ParseParms(string[] args)
		{
			bool retVal = false;

			int argsLen = args.Length;

			//Parse the arguments
			if (args[0].Equals("ADD"))
			{
				Operation = opType.CREATE_MIME_TYPE;
				switch (argsLen)
				{
					case 3:
						Extension = args[1];
						ContentType = args[2];
						retVal = true;
						break;
				}
			}
			else if (args[0].Equals("REMOVE"))
			{
				Operation = opType.REMOVE_MIME_TYPE;
				switch (argsLen)
				{
					case 3:
						Extension = args[1];
						ContentType = args[2];
						retVal = true;
						break;
				}
			}

			return retVal;
		}

		void ShowBanner()
		{
			Console.WriteLine("ConfigWebMime.exe ADD <extension> <content_type>");
			Console.WriteLine("ConfigWebMime.exe REMOVE <extension> <content_type>");
			Console.WriteLine("");
			Console.WriteLine("extension - Associated Extension");
			Console.WriteLine("content_type - Content Type (MIME)");
			Console.WriteLine("");
		}
	}
}
