/*
 * A JSON-serializable media item with an id, title, source URI, thumbnail file name, type and
 * creation time. Properties marked JsonIgnore are computed or set at runtime and are left out of
 * JSON. ThumbnailPath and ThumbnailUri are derived from ThumbnailFileName on each read, so setting
 * the file name raises change notifications for all three, letting bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using RalriBex.Vr.Extensions;

namespace RalriBex.Vr.Models
{
    public class Resource : INotifyPropertyChanged
    {
        private string thumbnailFileName;

        public string Id { get; set; }
        public string Title { get; set; }
        public string Uri { get; set; }

        /// <summary>
        /// Set at runtime and never serialized.
        /// </summary>
        [JsonIgnore]
        public string ResolvedUri { get; set; }
        
        public string ThumbnailFileName
        {
            get 
            {
                return this.thumbnailFileName;
            }
            set
            {
                this.thumbnailFileName = value;
                // Notifies even when the value is unchanged.
                this.NotifyThumbnailChanged();
            }
        }

        [JsonIgnore]
        public string ThumbnailPath
        {
            get
            {
                // A null or empty file name yields an empty string, not null.
                if (!string.IsNullOrEmpty(this.ThumbnailFileName))
                {
                    return this.ThumbnailFileName.GetThumbnailFilePath();
                }

                return string.Empty;
            }
        }

        [JsonIgnore]
        public string ThumbnailUri
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ThumbnailFileName))
                {
                    return string.Concat(@"file://", this.ThumbnailPath);
                }

                return string.Empty;
            }
        }

        public ResourceType Type { get; set; }
        public DateTimeOffset Created { get; set; }

        [JsonIgnore]
        public bool IsImage => Type == ResourceType.EquirectangularOneEyeImage || Type == ResourceType.EquirectangularTwoEyesImage;
        
        [JsonIgnore]
        public bool IsVideo => Type == ResourceType.EquirectangularOneEyeVideo || Type == ResourceType.EquirectangularTwoEyesVideo;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills the name when it is omitted, but NotifyThumbnailChanged passes
        /// names explicitly, since it runs from the ThumbnailFileName setter.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void NotifyThumbnailChanged()
        {
            this.OnPropertyChanged("ThumbnailFileName");
            this.OnPropertyChanged("ThumbnailPath");
            this.OnPropertyChanged("ThumbnailUri");
        }
    }
}
