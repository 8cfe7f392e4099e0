/*
 * Copies gallery mapping files into an export destination and keeps each file's folder layout
 * relative to the source root. The files they map are copied into a shared doclets folder under
 * names that do not clash. Export reads two optional context entries: a dictionary from an
 * original mapped path to an already exported path, which is reused instead of copying, and a list
 * of destination files to delete before they are written again. It returns false without doing any
 * work when the context is null. On any exception it logs and returns false, and files written
 * before the failure remain.
 */
using System;
using System.IO;
using System.Collections.Generic;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Util;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery.Export
{
    public class MappingFilesExporter
    {
        /// <summary>
        /// Context keys. Their values must be a Dictionary&lt;string, string&gt; and a
        /// List&lt;string&gt;; a value of another type is treated as absent because of the `as`
        /// casts.
        /// </summary>
        public static string MappingPathContext = "MappingPath";
        
        public static string OverwriteMappingFiles = "OverwriteMappingFiles";
        
        private readonly string source;
        private readonly GalleryMappingFile[] mappingFiles;
        private readonly IPath destination;
        private readonly IPath docletsDestination;
        private readonly Dictionary<string, object> context;

        public MappingFilesExporter(string source, GalleryMappingFile[] mappingFiles, string destination, string docletsDestination, Dictionary<string, object> context)
        {
            this.source = source;
            this.mappingFiles = mappingFiles;
            // A null destination or doclets path leaves the field null.
            if (destination != null)
                this.destination = new Path(destination);
            if (docletsDestination != null)
                this.docletsDestination = new Path(docletsDestination);
            this.context = context;
        }
        
        public bool Export()
        {
            if (context == null) return false;
            
            Dictionary<string, string> mappingPath = null;
            
            object value = null;
            #region Get mapping path from context
            
            if (context.TryGetValue(MappingPathContext, out value))
                mappingPath = value as Dictionary<string, string>;
                
            #endregion
            
            List<string> overwriteMappingFiles = null;
            
            #region Get files need to overwrite
            
            if (context.TryGetValue(OverwriteMappingFiles, out value))
                overwriteMappingFiles = value as List<string>;
            
            #endregion
            
            // The source root must be set, because every mapping file location is made relative to
            // it.
            Assert.IsNotNull(source);
            IPath sourcePath = new Path(source);

            try
            {
                #region copy file

                foreach (GalleryMappingFile mappingFile in mappingFiles)
                {
                    // the relative path for this mapping file
                    IPath relativePath = mappingFile.Location.RelativeTo(sourcePath).RemoveLastSegments(1);

                    // the destination path
                    IPath sourceLocation = destination.Append(relativePath).Append(mappingFile.Location.LastSegment);

                    // delete it if the overwrite list contains it
                    
                    if (File.Exists(sourceLocation.ToOSString()) && overwriteMappingFiles != null && overwriteMappingFiles.Contains(sourceLocation.ToOSString()))
                        File.Delete(sourceLocation.ToOSString());
                    
                    // create a new mapping file
                    GalleryMappingFile tempGalleryMappingFile = new GalleryMappingFile(null, sourceLocation);

                    // copy mapping files and set localMappingFile mappings
                    foreach (GalleryMapping mapping in mappingFile.Mappings)
                    {
                        
                        // The lookup key is the mapped file's OS path. A hit reuses the exported
                        // path from the context and copies nothing.
                        if (mappingPath != null && mappingPath.ContainsKey(mapping.Path.ToOSString()))
                        {
                            GalleryMapping sameFileMapping = new GalleryMapping(mapping.Type, new Path(mappingPath[mapping.Path.ToOSString()]));
                            tempGalleryMappingFile.SetMapping(sameFileMapping.Type, sameFileMapping.Path);
                        }
                        else
                        {
                            // Otherwise the mapped file is copied into the doclets folder under
                            // its own file name, adjusted below if it would clash.
                            string mappingDestPath = docletsDestination.Append(mapping.Path.LastSegment).ToOSString();
                            // avoid the same file name in the docletsDestination
                            string[] allDocletsFiles = null;
                            // The folder listing is taken again for every mapping, so files copied
                            // earlier in the same export also count as taken names. The folder is
                            // created if it does not exist yet.
                            if(Directory.Exists(docletsDestination.ToOSString()))
                                allDocletsFiles = Directory.GetFiles(docletsDestination.ToOSString());
                            else
                                Directory.CreateDirectory(docletsDestination.ToOSString());
                            string[] tempDocletsFiles = allDocletsFiles == null ? new string[0] : new string[allDocletsFiles.Length];
                            if(allDocletsFiles != null)
                                Array.Copy(allDocletsFiles, tempDocletsFiles, allDocletsFiles.Length);
                            // The name is chosen against a copy of the current file list, and a
                            // null result fails the assertion before any copy is made.
                            mappingDestPath = Core.Runtime.NumberedName.WindowsFile.GetName(mappingDestPath, tempDocletsFiles);
                            Assert.IsNotNull(mappingDestPath);
    
                            // File.Copy does not overwrite, so it throws if the chosen name
                            // already exists. That aborts the whole export.
                            File.Copy(mapping.Path.ToOSString(), mappingDestPath);
                            var localMapping = new GalleryMapping(mapping.Type, new Path(mappingDestPath));
                            tempGalleryMappingFile.SetMapping(localMapping.Type, localMapping.Path);
                        }
                    }
                    
                    // Creates the destination subfolder before saving.
                    IPath directoryPath = sourceLocation.RemoveLastSegments(1);
                    if (!Directory.Exists(directoryPath.ToOSString()))
                        Directory.CreateDirectory(directoryPath.ToOSString());

                    // save
                    // Notes: because it is the export model, each time we want recreate the DOC model for each new document,
                    // so we don't need to check the doc file to overwrite as the mapping file do.
                    tempGalleryMappingFile.Save(false, docletsDestination);    
                }
                #endregion

                // Reached only after every mapping file has been saved.
                return true;

            }
            catch (Exception ex)
            {
                DocumentationPlugin.Log(ex);
                
                return false;
            }
        }
    }
}
