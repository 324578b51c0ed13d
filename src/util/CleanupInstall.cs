using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

using AsmodeeNet.Utils;
using AsmodeeNet.Commands;

using solnerex.core.sqlite.localization.provider;
using solnerex.core.client;

namespace iron.util
{
    public class CleanupInstall : solnerex.core.commands.Command
    {
        /// <summary>
        /// Headless uninstall cleanup: removes prefs, the locale database and files on disk, then
        /// forces the app to quit.
        /// </summary>
        protected override IEnumerator execute()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();

            try
            {
                try
                {
                    // Locale databases are closed before the directories are deleted so that their
                    // open files do not stop the delete.
                    foreach(var o in UnityEngine.Object.FindObjectsOfType(typeof(SqliteLocaleRepository)))
                    {
                        ((SqliteLocaleRepository)o).localeDB.CloseAndDelete();
                    }
                }
                catch(Exception e)
                {
                    // DO Nothing. Carry on
                }

                // Delete all save file associated with the persistent data path
                try
                {
                    System.IO.Directory.Delete(Application.persistentDataPath, true);
                    // The parent of the data path is deleted only when it holds no files or folders;
                    // Directory.GetFileSystemEntries counts subdirectories too, so other games' folders
                    // there are kept.
                    string companyDir = new DirectoryInfo(Application.persistentDataPath).Parent.FullName;
                    
                    // Delete anything up one directory since it's the reverse-DNS that is company specific data
                    if(Directory.Exists(companyDir) && Directory.GetFileSystemEntries(companyDir).Length == 0)
                    {
                        Directory.Delete(companyDir, true);
                    }
                }
                catch(Exception e)
                {
                    // DO Nothing. Carry on
                }

                try
                {
                    System.IO.Directory.Delete(Application.temporaryCachePath, true);
                    string companyDir = new DirectoryInfo(Application.temporaryCachePath).Parent.FullName;
                    
                    // Delete anything up one directory since it's the reverse-DNS that is company specific data
                    if(Directory.Exists(companyDir) && Directory.GetFileSystemEntries(companyDir).Length == 0)
                    {
                        Directory.Delete(companyDir, true);
                    }
                }
                catch(Exception e)
                {
                    // DO Nothing. Carry on
                }

                // Failsafe
                try
                {
                    // Runs only if the recursive delete above failed and left the directory; it
                    // removes just the json save files.
                    if(Directory.Exists(Application.persistentDataPath))
                    {
                        string[] files = Directory.GetFiles(Application.persistentDataPath, "*.json");
                        foreach(string file in files)
                        {
                            File.Delete(file);
                        }
                    }
                }
                catch(Exception e)
                {
                    // DO Nothing. Carry on                
                }
            }
            catch(Exception e)
            {
                // DO Nothing. Carry on
            }

            // Quits even when every step above failed, since each failure is caught and skipped.
            ExitApplicationControl.GlobalForceQuit();

            yield break;
        }
    }
}
