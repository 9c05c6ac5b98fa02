using SO_CameraWrapper;
using DalroTec;
using AlneVik;
using BelvoVex;
using RaltaTor;
using System;
using System.Collections.Generic;
using Tools;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    /// <summary>
    /// Enthält Information über einen Status inkl aller Objekte die zu diesem Status gehören
    /// </summary>
    public class StatusInfoType
    {
        private static readonly Logger log = Logger.GetLogger("Workflow");

        public StatusInfoType(string name)
        {
            Name = name;
            Objects = new List<ListType>();
        }

        /// <summary>
        /// Status Name mit dem auch von außen interagiert wird
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Alle Objte die mit diesem Status verknüpft sind
        /// </summary>
        public List<ListType> Objects { get; private set; }

        /// <summary>
        /// Copies only the name; the object list of this status is left untouched, so after a copy
        /// both instances keep their own, possibly different, file lists. Returns false and changes
        /// nothing when pInfo is null.
        /// </summary>
        public bool Copy(StatusInfoType pInfo)
        {
            if (pInfo == null)
            {
                return false;
            }

            Name = pInfo.Name;

            return true;
        }

        /// <summary>
        /// Gibt den Index zu einem bekannten Filename zurück
        /// </summary>
        /// <returns>Index des Files. -1 falls File nicht gefunden.</returns>
        public int IndexOf(string filename)
        {
            // Linear search with case-sensitive ordinal comparison, so paths differing only in
            // letter case are not found. Duplicates are allowed in the list; the first match wins.
            // A null filename in the list throws here.
            for (int i = 0; i < Objects.Count; i++)
            {
                if (Objects[i].Filename.Equals(filename))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Erzeugt einen neuen Objekteintrag mit Filenamen und fügt diesen zur Objektliste hinzu
        /// </summary>
        /// <param name="filename">Filename der hinzugefügt werden darf</param>
        public void AddToObjectList(string filename)
        {
            AddToObjectList(filename, -1);
        }

        /// <summary>
        /// Erzeugt einen neuen Objekteintrag mit Filenamen und Farbe und fügt diesen zur Objektliste hinzu
        /// </summary>
        /// <param name="filename">Filename der hinzugefügt werden darf</param>
        /// <param name="iColor">Farbe des gezeichneten Meshes</param>
        public void AddToObjectList(string filename, int iColor)
        {
            // No check for duplicates or null; the same file may be added several times.
            Objects.Add(new ListType(filename, iColor));
        }


        /// <summary>
        /// Löscht das Objekt an einer gewissen Stelle, außerdem wird das File vom Computer gelöscht
        /// </summary>
        public void RemoveAndDelete(int index)
        {
            // Throws ArgumentOutOfRangeException for an invalid index before anything is removed.
            string filename = Objects[index].Filename;
            // The entry is removed from the list before deletion is attempted, so the list stays
            // consistent even when the file cannot be deleted.
            Objects.RemoveAt(index);
            try
            {
                System.IO.File.Delete(filename);
            }
            catch (Exception e)
            {
                // A failed delete (file in use, missing directory, access denied) is only logged;
                // the caller is not told and the file may remain on disk.
                log.Debug(e, "Exception while deleting file {0}", filename);
            }
        }

        /// <summary>
        /// Return a List of all file paths for a status
        /// </summary>
        /// <returns>List of file paths</returns>
        public List<FilePath> GetFiles()
        {
            List<FilePath> returns = new List<FilePath>();
            using (List<ListType>.Enumerator enumerator = Objects.GetEnumerator())
            {
                FilePath path = null;
                while (enumerator.MoveNext())
                {
                    // Entries without a filename are skipped instead of throwing, so the result
                    // may be shorter than Objects.
                    if (enumerator.Current == null || enumerator.Current.Filename == null)
                    {
                        continue;
                    }
                    try
                    {
                        path = new FilePath(enumerator.Current.Filename);
                    }
                    catch (Exception)
                    {
                        // Filenames that FilePath rejects are silently dropped rather than
                        // aborting the whole listing.
                        continue;
                    }
                    returns.Add(path);
                }
            }
            return returns;
        }

        /// <summary>
        /// Return a List of all existing file paths for a status
        /// with a given extension.
        /// </summary>
        public List<FilePath> GetFilesWithExtension(string extensionToSeek)
        {
            List<FilePath> returns = new List<FilePath>();
            // A null extension yields an empty list rather than matching files without an
            // extension.
            if (extensionToSeek == null)
            {
                return returns;
            }
            using (List<FilePath>.Enumerator enumerator = GetFiles().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // Extension comparison ignores case, e.g. "STL" matches "stl". Unlike
                    // GetFiles, only files that currently exist on disk are returned, so the
                    // result can change between calls.
                    if (enumerator.Current != null && enumerator.Current.Extension != null && enumerator.Current.Extension.ToUpperInvariant().Equals(extensionToSeek.ToUpperInvariant()) && enumerator.Current.FileExists())
                    {
                        returns.Add(enumerator.Current);
                    }
                }
            }
            return returns;
        }

        /// <summary>
        /// Return a List of all mesh file paths for a status
        /// </summary>
        /// <returns>List of file paths</returns>
        public List<FilePath> GetMeshFiles()
        {
            List<FilePath> returns = new List<FilePath>();
            using (List<FilePath>.Enumerator enumerator = GetFilesWithExtension(Settings.InternalMeshFormat.getExtension()).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current != null)
                    {
                        try
                        {
                            // Rebuilds each entry from its path so the caller gets new FilePath
                            // objects; paths rejected by the constructor are skipped.
                            returns.Add(new FilePath(enumerator.Current.Path));
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
            }
            return returns;
        }

        /// <summary>
        /// Return a List of all PCM file paths for a status
        /// </summary>
        /// <returns>List of PCM file paths</returns>
        public List<PcmFilePath> GetPCMs()
        {
            List<PcmFilePath> returns = new List<PcmFilePath>();
            using (List<FilePath>.Enumerator enumerator = GetFilesWithExtension(PcmFilePath.Extension).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current != null)
                    {
                        try
                        {
                            // Converts each matching path into a PcmFilePath; paths that the
                            // PcmFilePath constructor rejects are skipped.
                            returns.Add(new PcmFilePath(enumerator.Current.Path));
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
            }
            return returns;
        }
    }
}
