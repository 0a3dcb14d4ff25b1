using IISOle;
using System;
using System.DirectoryServices;

namespace ConfigWebMime
{
	/************************************************************/
	//MimeMap - Adding entry in the IIS MimeMap property.
	//
	//Method Addtype
	//Add a new MIME type in the W3svc/Site/Root MimeMap property.
	//These parameters are required by the method:
	//  MetabasePath- IIS path to MimeType property   (Examples:
	//                Root -> "IIS://localhost/W3SVC/1/Root").
	//  NewMimeType - MIME type for new file extension (Example
	//                ->"Application/jpeg")
	//  Extension   - Extension for the new MIME type  (Examples:
	//                ".proto")
	/************************************************************/
	class MimeMap
	{
		//The Add Method
		protected internal void AddType(string MetabasePath,
							  string NewExtension,
							  string NewMimeType)
		{
			Console.WriteLine("\nAdding {1}->{2} to the MimeMap property at {0}:",
									MetabasePath, NewExtension, NewMimeType);

			try
			{
				//Get the directory entry object.
				using DirectoryEntry MyDE = new DirectoryEntry(MetabasePath);

				//Get the MimeMap Property.
				PropertyValueCollection pvc = MyDE.Properties["MimeMap"];

				Console.WriteLine(" Old value of MimeMap has {0} elements", pvc.Count);

				//Parse the current MimeMap
				Object oValuetoremove = null;
				// The whole list is scanned with no break, so if several entries share the
				// extension, only the last one is replaced.
				foreach (Object ppValue in pvc)
				{
					//Get the MimeMap object.
					IISMimeType pMimeMap = (IISMimeType)ppValue;
					Console.WriteLine("  {0}->{1}", pMimeMap.Extension, pMimeMap.MimeType);

					//If the extension already exists then remove the existing one.
					if (NewExtension == (pMimeMap.Extension))
					{
						oValuetoremove = ppValue;
					}
				}
				//Found mimetype already in mimemap, remove it first.
				if (oValuetoremove != null)
				{
					Console.WriteLine(" Found an entry for {0}; removing it before adding the new one.",
							NewExtension);
					// The old entry is removed before the append so that the list keeps one
					// mapping for this extension.
					pvc.Remove(oValuetoremove);
				}

				//Make new mimemap
				IISMimeType TemppMimeMap = new MimeMapClass();
				TemppMimeMap.Extension = NewExtension;
				TemppMimeMap.MimeType = NewMimeType;

				//Append new mimemap
				pvc.Add(TemppMimeMap);

				//Save the changes.
				MyDE.CommitChanges();
				Console.WriteLine(" Done.");
			}
			catch (System.Exception e)
			{
				// This exact message is what the provider reports when the property is absent at
				// that path; any other failure prints the raw message.
				if ("HRESULT 0x80005006" == e.Message)
				{
					Console.WriteLine(" Property MimeMap does not exist at {0}",
											  MetabasePath);
				}
				else
				{
					Console.WriteLine("Failed in SetMimeTypeProperty with the following exception: \n{0}",
										  e.Message);
				}

			}
		}

		//Remove type
		protected internal void RemoveType(string MetabasePath, string RemExtension, string RemMimeType)
		{
			try
			{
				//Get the directory entry object.
				using DirectoryEntry MyDE = new DirectoryEntry(MetabasePath);

				//Get the MimeMap Property.
				PropertyValueCollection pvc = MyDE.Properties["MimeMap"];

				Console.WriteLine(" Searching value of MimeMap: ", RemExtension, RemMimeType);

				//Parse the current MimeMap
				Object oValuetoremove = null;
				foreach (Object ppValue in pvc)
				{
					IISMimeType pMimeMap = (IISMimeType)ppValue;
					Console.WriteLine("  {0}->{1}", pMimeMap.Extension, pMimeMap.MimeType);

					//If the extension-mimetype pair matches, mark it for removal.
					if ((RemExtension == (pMimeMap.Extension)) && (RemMimeType == (pMimeMap.MimeType)))
					{
						oValuetoremove = ppValue;
						// Only the first match is removed, so any duplicate pairs remain after the
						// commit.
						break;
					}
				}

				//If the extension-mimetype pair was found in mimemp, remove it from mimemap
				if (oValuetoremove != null)
				{
					pvc.Remove(oValuetoremove);
					Console.WriteLine(" Found an entry and removing it .", RemExtension);
					// Commit happens only when something was removed; with no match the metabase
					// is not written at all.
					MyDE.CommitChanges();
					Console.WriteLine(" Done.");

				}
				else
				{
					Console.WriteLine("Extension does not exist");
				}
			}
			catch (System.Exception e)
			{
				// The whole exception, including its stack trace, is printed here, unlike AddType,
				// which prints only the message.
				Console.WriteLine("Failed in RemoveMimetypeProperty with the following exception: \n{0}", e);
			}
		}
	}
}
