// Stand-in for Wave Engine 2.x (not served by any registry): properties that animations drive. A
// change goes to the metadata's callback with the component of the property's owner type.
using System;

namespace WaveEngine.Framework.Animation
{
    public delegate void PropertyChangedCallback(object sender, ref DependencyPropertyChangedEventArgs e);

    public class DependencyProperty
    {
        private DependencyProperty(string name, Type ownerType, PropertyMetadata metadata)
        {
            this.Name = name;
            this.OwnerType = ownerType;
            this.Metadata = metadata;
        }

        public string Name { get; }

        internal Type OwnerType { get; }

        internal PropertyMetadata Metadata { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            return new DependencyProperty(name, ownerType, metadata);
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            this.PropertyChangedCallback = propertyChangedCallback;
        }

        internal PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public struct DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object newValue)
        {
            this.NewValue = newValue;
        }

        public object NewValue { get; }
    }
}
