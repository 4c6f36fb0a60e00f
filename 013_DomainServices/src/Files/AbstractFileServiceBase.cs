/*
 * Builds a new, unsaved file entity of any File subtype that has a parameterless constructor, for
 * subclasses to extend. Create checks the name, then the path, then the file-name part of the
 * path, so bad input throws before any object exists.
 */
using System;
using System.IO;
using Infrastructure.Extensions;

namespace Domain.Services.Files
{
    /// <summary>
    /// Abstract file service, contain common functionality for common file functionality.
    /// </summary>
    public abstract class AbstractFileServiceBase
    {
        /// <summary>
        /// Create specific FILE_TYPE by name and path info.
        /// </summary>
        protected TFile Create<TFile>( string name, string path ) where TFile : File, new()
        {
            ThrowIfNoName( name );
            ThrowIfNoPath( path );
            ThrowIfFileNameIsMissing( path );

            var file = new TFile();

            file.Revision = 1;
            file.Name = name;
            // Type is derived from name, not from path, so the display name and the temp file can
            // carry different extensions.
            file.Type = name.GetExtensionWithoutPunctuation();
            file.TempPath = path;
            return file;
        }

        private static void ThrowIfFileNameIsMissing( string path )
        {
            // A path ending in a separator, such as "dir/", has an empty file name and throws here
            // even though it passed the emptiness check.
            if ( string.IsNullOrEmpty( Path.GetFileName( path ) ) )
            {
                throw new InvalidOperationException( "File name is missing from path" );
            }
        }

        private static void ThrowIfNoName( string name )
        {
            if ( string.IsNullOrEmpty( name ) )
            {
                throw new ArgumentException( "Must provide filename", nameof(name) );
            }
        }

        private static void ThrowIfNoPath( string path )
        {
            if ( string.IsNullOrEmpty( path ) )
            {
                throw new ArgumentException( "Must provide file path", nameof(path) );
            }
        }
    }
}
