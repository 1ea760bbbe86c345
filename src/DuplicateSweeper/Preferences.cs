/*
 * Keeps the program's user settings in static fields, exposes them through static properties, and
 * saves or restores them through .NET custom serialization. GetObjectData writes the current
 * static values under string keys. The deserialization constructor reads those same keys back into
 * the static fields. It then applies any stored UI language and normalizes the removal path.
 * Because no state lives on the instance, serializing any Preferences object captures the global
 * settings, and deserializing one overwrites them for the whole process.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using DuplicateSweeper.Properties;

namespace DuplicateSweeper
{
                    /// <summary>
                    /// Instances hold no data of their own; they act only as the carrier that a
                    /// serializer needs in order to reach the static settings.
                    /// </summary>
                    [Serializable]
                    public class Preferences : ISerializable
                    {
                        /// <summary>
                        /// Starts out with these entries when the type is initialized. A loaded
                        /// "excludedFiletype" entry replaces the whole list; it is not merged with
                        /// these entries.
                        /// </summary>
                        private static List<string> excludedFileTypes = new List<string>()
        {
          "crdownload",
          "download",
          "dupsweep",
          "pagefile",
          "part",
          "sys",
          "systemstate",
        };

        private static bool sortGroupsByTitle = false;
                        private static bool showSearchResultsTutorial = true;
        private static bool showPreview = true;
                        private static bool useMaximumSearchFileSize = true;
                        private static long searchMaximumFileSize = 1074000000L;
                        private static bool useMinimumSearchFileSize = false;
                        private static long searchMinimumFileSize = 0L;
                        private static bool searchForFileTypeOnly = false;
                        /// <summary>
                        /// Starts empty rather than null, so callers can add to it before any
                        /// settings are loaded.
                        /// </summary>
                        private static HashSet<string> fileTypesToSearchFor = new HashSet<string>();
                        private static EDuplicateSearchType duplicateSearchType = EDuplicateSearchType.Content;
                        /// <summary>
                        /// Stays paired with isRemovalPathDefault; the deserialization constructor
                        /// restores this pairing after loading.
                        /// </summary>
                        private static string removalPath = Strings.RecycleBin;
                        private static bool isRemovalPathDefault = true;
                        private static bool deleteEmptyFoldersOnRemoval = false;
                        /// <summary>
                        /// Null means no language was chosen. It is then neither written by
                        /// GetObjectData nor applied when loading.
                        /// </summary>
                        private static string uiTwoLetterISOLanguageName = null;

                /// <summary>
                /// The setters of the reference-typed properties accept null. A null list, set or
                /// language is simply left out of the saved data, and a blank path is handled the
                /// same way.
                /// </summary>
                static public List<string> ExcludedFileTypes
        {
          get { return excludedFileTypes; }
                            set{excludedFileTypes=value;}
        }

                static public bool SortGroupsByTitle
        {
          get { return sortGroupsByTitle; }
                            set{sortGroupsByTitle=value;}
        }

                static public bool ShowSearchResultsTutorial
        {
                                get{return showSearchResultsTutorial;}
                                set{showSearchResultsTutorial=value;}
        }

                static public bool ShowPreview
        {
          get { return showPreview; }
                            set{showPreview=value;}
        }

                static public bool UseMaximumSearchFileSize
        {
          get { return useMaximumSearchFileSize; }
                            set{useMaximumSearchFileSize=value;}
        }

                static public long SearchMaximumFileSize
        {
          get { return searchMaximumFileSize; }
                            set{searchMaximumFileSize=value;}
        }

                static public bool UseMinimumSearchFileSize
        {
          get { return useMinimumSearchFileSize; }
                            set{useMinimumSearchFileSize=value;}
        }

                static public long SearchMinimumFileSize
        {
          get { return searchMinimumFileSize; }
                            set{searchMinimumFileSize=value;}
        }

                static public bool SearchForFileTypeOnly
        {
          get { return searchForFileTypeOnly; }
                            set{searchForFileTypeOnly=value;}
        }

                static public HashSet<string> FileTypesToSearchFor
        {
          get { return fileTypesToSearchFor; }
                            set{fileTypesToSearchFor=value;}
        }

                static public EDuplicateSearchType DuplicateSearchType
        {
          get { return duplicateSearchType; }
                            set{duplicateSearchType=value;}
        }

                static public string RemovalPath
        {
          get { return removalPath; }
                            set{removalPath=value;}
        }

                static public bool IsRemovalPathDefault
        {
          get { return isRemovalPathDefault; }
                            set{isRemovalPathDefault=value;}
        }

                static public bool DeleteEmptyFoldersOnRemoval
        {
          get { return deleteEmptyFoldersOnRemoval; }
                            set{deleteEmptyFoldersOnRemoval=value;}
        }

                static public string UITwoLetterISOLanguageName
        {
          get { return uiTwoLetterISOLanguageName; }
                            set{uiTwoLetterISOLanguageName=value;}
        }

                /// <summary>
                /// Needed so an instance can be created and handed to a serializer. It leaves the
                /// current static values untouched.
                /// </summary>
                public Preferences(){}

                /// <summary>
                /// Each key written here must match a case label in the deserialization
                /// constructor. A key with no matching case is skipped when loading, so that
                /// setting falls back to whatever value the static field already holds.
                /// </summary>
                public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
          // Null collections are left out instead of being written as null. When loading, the
          // missing key leaves the field at its existing value.
          if(excludedFileTypes!=null)
          {
            info.AddValue(
              "excludedFiletype",
              excludedFileTypes,
              typeof(List<string>));
          }
          info.AddValue(
            "sortGroupsByTitle",
            sortGroupsByTitle,
            typeof(bool));
                    info.AddValue(
            "showPreview",
            showPreview,
            typeof(bool));
                    info.AddValue(
            "useMaximumSearchFileSize",
            useMaximumSearchFileSize,
            typeof(bool));
                    info.AddValue(
            "useMinimumSearchFileSize",
            useMinimumSearchFileSize,
            typeof(bool));
                    info.AddValue(
            "searchMaximumFileSize",
            searchMaximumFileSize,
            typeof(long));
                    info.AddValue(
            "searchMinimumFileSize",
            searchMinimumFileSize,
            typeof(long));
                    // The key string here differs from the field name; only the string matters for
                    // matching the reader.
                    info.AddValue(
            "searchForFileTypeOnlyThis",
            searchForFileTypeOnly,
            typeof(bool));
                    if(fileTypesToSearchFor!=null)
          {
                        info.AddValue(
              "fileTypesToSearchFor",
              fileTypesToSearchFor,
              typeof(HashSet<string>));
          }
          info.AddValue(
            "showSearchResultsTutorial",
            showSearchResultsTutorial,
            typeof(bool));
                    // Reads the property rather than the field, but both return the same value.
                    info.AddValue(
            "isRemovalPathDefault",
            IsRemovalPathDefault,
            typeof(bool));
                    // Whitespace-only paths are not saved. On load, the missing key leads to the
                    // recycle-bin default through the checks at the end of the constructor.
                    if(!string.IsNullOrWhiteSpace(removalPath))
          {
            info.AddValue(
              "removalPath",
              removalPath,
              typeof(string));
          }
          info.AddValue(
            "deleteEmptyFoldersOnRemoval",
            deleteEmptyFoldersOnRemoval,
            typeof(bool));
          if(uiTwoLetterISOLanguageName!=null)
          {
            info.AddValue(
              "uiTwoLetterISOLanguageName",
              uiTwoLetterISOLanguageName,
              typeof(string));
          }
        }

                /// <summary>
                /// Entries are matched by name rather than read in a fixed order, so the saved data
                /// may lack keys or contain extra ones. Fields whose keys are absent keep their
                /// static initial values.
                /// </summary>
                public Preferences(SerializationInfo info, StreamingContext context)
        {
          // Sets all loaded preferences
          foreach(SerializationEntry serializationEntry in info)
          {
            // Each entry gets its own try block. An entry of the wrong type or that cannot be read
            // is skipped, leaving that field unchanged, while the remaining entries still load.
            try
            {
              // Depending on the entry name, the preferences are set
              switch(serializationEntry.Name)
              {
                case "excludedFiletype":
                  // The "as" cast turns a value of another type into null instead of throwing, so
                  // this field can end up null after loading.
                  excludedFileTypes = info.GetValue(serializationEntry.Name, serializationEntry.ObjectType) as List<string>;
                break;

                case "sortGroupsByTitle":
                  sortGroupsByTitle = info.GetBoolean(serializationEntry.Name);
                break;

                case "showPreview":
                  showPreview = info.GetBoolean(serializationEntry.Name);
                break;

                case "useMaximumSearchFileSize":
                  useMaximumSearchFileSize = info.GetBoolean(serializationEntry.Name);
                break;

                case "useMinimumSearchFileSize":
                  useMinimumSearchFileSize = info.GetBoolean(serializationEntry.Name);
                break;

                case "searchMaximumFileSize":
                  searchMaximumFileSize = info.GetInt64(serializationEntry.Name);
                break;

                case "searchMinimumFileSize":
                  searchMinimumFileSize = info.GetInt64(serializationEntry.Name);
                break;

                case "searchForFileTypeOnlyThis":
                  searchForFileTypeOnly = info.GetBoolean(serializationEntry.Name);
                break;

                case "fileTypesToSearchFor":
                  // Like the excluded list, this becomes null if the stored value is not a
                  // HashSet<string>.
                  fileTypesToSearchFor = info.GetValue(serializationEntry.Name, serializationEntry.ObjectType) as HashSet<string>;
                break;

                case "showSearchResultsTutorial":
                  showSearchResultsTutorial = info.GetBoolean(serializationEntry.Name);
                break;

                case "isRemovalPathDefault":
                  isRemovalPathDefault = info.GetBoolean(serializationEntry.Name);
                break;

                case "removalPath":
                  removalPath = info.GetString(serializationEntry.Name);
                break;

                case "deleteEmptyFoldersOnRemoval":
                  deleteEmptyFoldersOnRemoval = info.GetBoolean(serializationEntry.Name);
                break;

                case "uiTwoLetterISOLanguageName":
                  uiTwoLetterISOLanguageName = info.GetString(serializationEntry.Name);
                break;

                // Unknown keys are ignored, which lets data containing keys this code does not
                // handle still load.
                default:
                break;
              }//switch
            }//try
            catch(Exception)
            {
            }
          }//foreach

          // Runs after the loop because the language entry may come at any position. Runs before
          // the removal path checks, which read Strings.RecycleBin.
          if(!string.IsNullOrWhiteSpace(uiTwoLetterISOLanguageName))
          {
            UILanguage.TwoLetterISOLanguageName = uiTwoLetterISOLanguageName;
            UILanguage.ApplyToCurrentThread();
          }//if

          // A missing or blank path falls back to the recycle bin, and the default flag is forced
          // on even if the data stored false.
          if(string.IsNullOrWhiteSpace(removalPath))
          {
            removalPath = Strings.RecycleBin;
            isRemovalPathDefault = true;

            return;
          }//if

          // The comparison ignores letter case. For example, a stored path that differs from
          // Strings.RecycleBin only in casing is kept as stored, and the default flag is set to
          // true.
          if(removalPath.ToLower()==Strings.RecycleBin.ToLower())
          {
            isRemovalPathDefault = true;

            return;
          }//if

          // Any other path is kept only when the default flag is false. With the flag true, a
          // stored custom path is replaced by Strings.RecycleBin.
          if(isRemovalPathDefault)
            removalPath = Strings.RecycleBin;
        }//Preferences
  }//Preferences
}//DuplicateSweeper
