/*
 * Holds a gallery file's list of mappings from short type ids to gallery file paths, edits that
 * list, and finds the mapping that applies to a runtime type or object. To find it, each short id
 * is turned into a full type name through ShortNameManager and cached in a list parallel to the
 * mappings. The type's base classes and interfaces are then walked from most to least specific.
 * Each edit that adds or removes a mapping clears that name cache, so the next lookup rebuilds it.
 * Reading and writing go through a reader and a writer, and saving can pause the mapping folder's
 * file watcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
    /// <summary>
    ///  Maps object types to gallery files.
    /// </summary>
    public class GalleryMappingFile : GalleryFile
    {
        protected List<GalleryMapping> mappings;
        /// <summary>
        /// Full type names of the mappings, at the same indexes as in mappings. When it is null or
        /// empty, GetMapping(Type) rebuilds it before use.
        /// </summary>
        protected List<string> typesFullNameCache;
        /// <summary>
        /// Shared by all instances and guarded by locking on itself. It keys each type to the list
        /// GetBaseTypes built for it.
        /// </summary>
        protected static Dictionary<Type, List<Type>> DerivedTypesCache = new Dictionary<Type, List<Type>>();

        public GalleryMappingFile(GalleryMappingFile other)
            : base(other)
        {
            mappings = new List<GalleryMapping>();
            foreach (GalleryMapping mapping in other.mappings)
            {
                mappings.Add(new GalleryMapping(mapping));
            }
            // The name cache is not copied; the clone rebuilds it on its first type lookup.
            typesFullNameCache = null;
        }

        public GalleryMappingFile(GalleryFolder parent, string location) : this(parent, new IXTADOR.AM.Core.Runtime.Path(location))
        {
        }

        public GalleryMappingFile(GalleryFolder parent, IPath location) : base(parent, location)
        {
            mappings = new List<GalleryMapping>();
            typesFullNameCache = null;
        }

        #region Mappings API

        public GalleryMapping[] Mappings
        {
            // Returns a copy, so callers can loop over it while mappings is being edited.
            get { return mappings.ToArray(); }
        }

        public string[] Types
        {
            get
            {
                string[] types = new string[mappings.Count];
                for (int i = 0, count = mappings.Count; i < count; ++i)
                {
                    GalleryMapping mapping = mappings[i];
                    types[i] = mapping.Type;
                }
                return types;
            }
        }

        /// <summary>
        /// Keeps the order of allTypes and its duplicates: with mapped types {A} and allTypes {A,
        /// B, B}, the result is {B, B}. A null list gives an empty array.
        /// </summary>
        public string[] GetMissingTypes(string[] allTypes)
        {
            string[] existingTypes = this.Types;
            if (allTypes == null) { return new string[0]; }
            List<string> missingTypes = new List<string>();
            for (int i = 0, count = allTypes.Length; i < count; i++)
            {
                bool exists = false;
                for (int j = 0, count1 = existingTypes.Length; j < count1; j++)
                {
                    if (existingTypes[j] == allTypes[i])
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    missingTypes.Add(allTypes[i]);
                }
            }
            return missingTypes.ToArray();
        }

        /// <summary>
        /// Return the id to be used in name (for now, relative path)
        /// </summary>
        public string Id
        {
            get
            {
                if (GalleryRoot.MappingFilesFolder != null)
                {
                    // Relative to the mapping files folder when one is set; otherwise the file's
                    // full OS path.
                    return Location.RelativeTo(GalleryRoot.MappingFilesFolder.Location).ToOSString();
                }
                return Location.ToOSString();
            }
        }

        /// <summary>
        /// Returns true, if the file exists and all mapping can be resolved.
        /// </summary>
        public bool IsValid()
        {
            if (!File.Exists(this.Location.ToOSString()))
                return false;

            // Each mapped gallery file must also exist, and the first missing one fails the check.
            foreach (GalleryMapping mapping in this.Mappings)
            {
                if (!File.Exists(mapping.Path.ToOSString()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true, if there are any mappings in this file.
        /// </summary>
        public bool HasMappings()
        {
            return mappings.Count > 0;
        }

        /// <summary>
        /// Matches the short type id exactly; if several mappings share an id, the first one wins.
        /// </summary>
        public GalleryMapping GetMapping(string shortType)
        {
            foreach (GalleryMapping mapping in mappings)
            {
                if (mapping.Type == shortType)
                {
                    return mapping;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a list that runs from object down to the type: the base type's list, then the
        /// type's interfaces not already in it, then the type itself. If A implements I1, and B
        /// derives from A and implements I2, A gives [object, I1, A] and B gives [object, I1, A,
        /// I2, B]. Results are cached, and the cached list itself is returned.
        /// </summary>
        public static List<Type> GetBaseTypes(Type type)
        {
            // The lock covers only the lookup and the store, not the build. Two threads can
            // therefore build the same entry, and the later store replaces the earlier one.
            lock (DerivedTypesCache)
            {
                if (DerivedTypesCache.ContainsKey(type)) return DerivedTypesCache[type];
            }
            List<Type> retValue = null;
            if (type == typeof(object))
            {
                retValue = new List<Type>();
                retValue.Add(typeof(object));
            }
            else
            {
                retValue = new List<Type>(GetBaseTypes(type.BaseType));
                Type[] interfaces = type.GetInterfaces();
                for (int i = 0, count = interfaces.Length; i < count; ++i)
                {
                    if (!retValue.Contains(interfaces[i]))
                    {
                        retValue.Add(interfaces[i]);
                    }
                }
                retValue.Add(type);
            }

            lock (DerivedTypesCache)
            {
                DerivedTypesCache[type] = retValue;
            }

            return retValue;
        }

        /// <summary>
        /// Returns the mapping for a type.
        /// </summary>
        /// <param name="type">The type</param>
        /// <returns>The mapping of the most specific mapped type, or null.</returns>
        public GalleryMapping GetMapping(Type type)
        {
            if (mappings.Count == 0) return null;
            // Rebuilds the name cache when it is null or was cleared by an edit, adding one entry
            // per mapping so that the indexes line up with mappings.
            if (typesFullNameCache == null || typesFullNameCache.Count == 0)
            {
                if (typesFullNameCache == null)
                    typesFullNameCache = new List<string>(mappings.Count);

                for (int i = 0, count = mappings.Count; i < count; ++i)
                {
                    typesFullNameCache.Add(ShortNameManager.Instance.GetTypeById(mappings[i].Type));
                }
            }
            List<Type> types = GetBaseTypes(type);
            // Walks from the end of the base type list, so the most specific mapped type wins.
            // With B's list above, a mapping for B beats one for I2, which beats one for A.
            for (int i = types.Count - 1; i >= 0; i--)
            {
                int index = typesFullNameCache.IndexOf(types[i].FullName);
                if (index >= 0) return mappings[index];
            }
            return null;
        }

        /// <summary>
        /// Returns the mapping for the type of the specified object.
        /// </summary>
        /// <param name="target">The object.</param>
        /// <returns>The mapping for the object's type, or null.</returns>
        public GalleryMapping GetMapping(object target)
        {
            if (target == null) return null;
            return GetMapping(target.GetType());
        }

        public GalleryMapping GetMappingByPath(string itsPath)
        {
            foreach (GalleryMapping mapping in mappings)
            {
                // Compares the OS string of each path with itsPath using ordinal, case-sensitive
                // equality.
                if (mapping.Path.ToOSString().Equals(itsPath))
                {
                    return mapping;
                }
            }
            return null;
        }

        public IPath GetMappingPath(string shortType)
        {
            GalleryMapping foundMapping = GetMapping(shortType);
            if (foundMapping == null) return null;
            return foundMapping.Path;
        }

        /// <summary>
        /// When the type is already mapped, only its path changes in place, which leaves the name
        /// cache valid. Only a new mapping clears the cache.
        /// </summary>
        public void SetMapping(string shortType, IPath mappingPath)
        {
            int index = -1;
            for (int i = 0, count = mappings.Count; i < count; ++i)
            {
                GalleryMapping mapping = mappings[i];
                if (mapping.Type == shortType)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                this.mappings[index].Path = mappingPath;
            }
            else
            {
                this.mappings.Add(new GalleryMapping(shortType, mappingPath, this));
                if (typesFullNameCache != null) typesFullNameCache.Clear();
            }

        }

        /// <summary>
        /// A mapping whose type is already present is dropped silently, and the existing one is
        /// kept.
        /// </summary>
        public void AddMapping(GalleryMapping mapping)
        {
            if (!ContainsType(mapping.Type))
            {
                this.mappings.Add(mapping);
                if (typesFullNameCache != null) typesFullNameCache.Clear();
            }
        }

        public void RemoveMapping(string shortType)
        {
            int index = -1;
            for (int i = 0, count = mappings.Count; i < count; ++i)
            {
                GalleryMapping mapping = mappings[i];
                if (mapping.Type == shortType)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                this.mappings.RemoveAt(index);
                if (typesFullNameCache != null) typesFullNameCache.Clear();
            }
        }

        /// <summary>
        /// Clears the name cache even when the mapping was not in the list.
        /// </summary>
        public void RemoveMapping(GalleryMapping mappingToRemove)
        {
            this.mappings.Remove(mappingToRemove);
            if (typesFullNameCache != null) typesFullNameCache.Clear();
        }

        public void RemoveAllMappings()
        {
            this.mappings.Clear();
            if (typesFullNameCache != null) typesFullNameCache.Clear();
        }


        public bool ContainsType(string shortType)
        {
            foreach (GalleryMapping mapping in mappings)
            {
                if (mapping.Type == shortType)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        public override object Clone()
        {
            return new GalleryMappingFile(this);
        }

        #region Persistence Layer

        /// <summary>
        /// Same as Save(true, null): the file watcher is paused and no doclets path is passed.
        /// </summary>
        public void Save()
        {
            this.Save(true, null);
        }

        /// <summary>
        /// When disableFileWatcher is true, the mapping files folder's watcher is off during the
        /// write. The finally block turns it on again, even if the write throws or the watcher was
        /// off before. This path requires GalleryRoot.MappingFilesFolder to be set.
        /// </summary>
        public void Save(bool disableFileWatcher, IPath docletsPath)
        {
            if (disableFileWatcher)
            {
                GalleryRoot.MappingFilesFolder.EnableFileWatcher = false;
            }
            try
            {
                GalleryMappingFileWriter writer = new GalleryMappingFileWriter(this, docletsPath);
                // Now that we don't name the file after its type anymore we may just write to the final path
                writer.Write(this.Location.ToOSString(), null);
            }
            finally
            {
                if (disableFileWatcher)
                {
                    GalleryRoot.MappingFilesFolder.EnableFileWatcher = true;
                }
            }
        }

        public void Read()
        {
            this.Read(null);
        }

        /// <summary>
        /// The reader is built with this instance and reads the file at Location; docletsPath may
        /// be null, as Read() passes.
        /// </summary>
        public void Read(IPath docletsPath)
        {
            GalleryMappingFileReader reader = new GalleryMappingFileReader(this, docletsPath);
            reader.Read(this.Location.ToOSString(), null);
        }

        #endregion
    }
}
