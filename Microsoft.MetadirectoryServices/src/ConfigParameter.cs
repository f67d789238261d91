using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// Enumerates a collection of configuration parameters.
    /// </summary>
    [ComVisible(true)]
    public abstract class ConfigParameterEnumerator : IEnumerator
    {
        /// <summary>
        /// Returns the current enumerated Microsoft.MetadirectoryServices.ConfigParameter.
        /// </summary>
        public abstract ConfigParameter Current { get; }

        /// <summary>
        /// Advances the enumerator to the next ConfigParameter in the collection.
        /// Returns true if the enumerator was successfully advanced, false otherwise.
        /// </summary>
        /// <returns></returns>
        public abstract bool MoveNext();


        /// <summary>
        /// Resets the enumerator.  Once called, the enumerator position is prior to the first element in the collection.
        /// </summary>
        public abstract void Reset();

        #region IEnumerator Members
        /// <summary>
        /// The non-generic interface returns the same typed Current.
        /// </summary>
        object IEnumerator.Current { get { return this.Current; } }

        #endregion

        /// <summary>
        /// Instantiates this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
            protected ConfigParameterEnumerator() { }
    }

	/// <summary>
	/// A collection of configuration parameters.  Returned from Microsoft.MetadirectoryServices.ManagementAgent.GlobalParameters or
	/// Microsoft.MetadirectoryServices.ManagementAgent.ConfigParameters.
	/// </summary>
    [ComVisible(true)]
    public abstract class ConfigParameterCollection : IEnumerable
    {
		/// <summary>
		/// A count of the number of Microsoft.MetadirectoryServices.ConfigParameter objects in the collection.
		/// </summary>
        public abstract int Count { get; }

		/// <summary>
		///  Returns a Microsoft.MetadirectoryServices.ConfigParameter indexed by its defined parameter name.
		/// </summary>
        public abstract ConfigParameter this[string ParamName] { get; }

		/// <summary>
		/// Returns an Microsoft.MetadirectoryServices.ConfigParameterEnumerator for the ConfigParameter collection.
		/// </summary>
		/// <returns></returns>
        public abstract ConfigParameterEnumerator GetEnumerator();
        
		#region IEnumerable Members

        /// <summary>
        /// Delegates to the typed GetEnumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

		[EditorBrowsable(EditorBrowsableState.Never)]
			protected ConfigParameterCollection(){}

    }

	/// <summary>
	/// Defines a configuration parameter for an MA instance.
	/// </summary>
    [Serializable]
    [ComVisible(true)]    
    public sealed class ConfigParameter
    {
        internal string  name;
        internal string  value;
        /// <summary>
        /// A SecureString cannot be serialized, so after a round trip a SecureString-based
        /// parameter has a null secure value.
        /// </summary>
        [NonSerialized]
        internal SecureString secureValue;
        internal bool    isEncrypted;
        internal bool    usesSecureString;

        
        [EditorBrowsable(EditorBrowsableState.Never)]
            public ConfigParameter(){}

		[EditorBrowsable(EditorBrowsableState.Never)]
			public ConfigParameter(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
			public ConfigParameter(string name, string value, bool isEncrypted)
		{
			this.name = name;
			this.value = value;
			this.isEncrypted = isEncrypted;
		}

        /// <summary>
        /// A SecureString parameter is always encrypted and leaves the plain string value null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
            public ConfigParameter(string name, SecureString secureValue)
        {
            this.name = name;
            this.secureValue = secureValue;
            this.isEncrypted = true;
            this.usesSecureString = true;
        }
        /// <summary>
        /// The name of the configuration parameter.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// The value, masked or unmasked, of a parameter.
        /// WARNING: Use SecureValue for any "encrypted" parameters as the string value is not really secure.  
        /// </summary>
        public string Value
        {
            get 
            {
                // Encrypted values built from a plain string with the isEncrypted constructor can
                // still be read here. Only SecureString-based ones are blocked.
                if (this.usesSecureString && this.IsEncrypted)
                {
                    throw new InvalidOperationException(RetrieveEncryptedParameterUsingSecureValuePropertyErrorMessage);
                }

                return this.value; 
            }
        }

        public SecureString SecureValue
        {
            get 
            {
                // The checks run in this order: a plain parameter is rejected first, then an
                // encrypted parameter that has no SecureString.
                if (!this.IsEncrypted)
                {
                    throw new InvalidOperationException(RetrieveUnEncryptedParameterUsingValuePropertyErrorMessage);
                }

                if (!this.usesSecureString)
                {
                    throw new InvalidOperationException(RetrieveEncryptedParameterUsingSecureValuePropertyForECMA1ErrorMessage);
                }

                return this.secureValue; 
            }
        }

        /// <summary>
        /// Whether the config parameter is encrypted.  Encrypted parameters are masked in the UI.
        /// </summary>
        public bool IsEncrypted
        {
            get { return this.isEncrypted; }
        }

        private const string RetrieveEncryptedParameterUsingSecureValuePropertyErrorMessage = "Encrypted parameter should be retrieved using the SecureValue property.";
        private const string RetrieveUnEncryptedParameterUsingValuePropertyErrorMessage = "Unencrypted parameter should be retrieved using the Value property.";
        private const string RetrieveEncryptedParameterUsingSecureValuePropertyForECMA1ErrorMessage = "Extensible Connectivity MA 1 encrypted parameter should be retrieved using the Value property.";
    }


    /// <summary>
    /// Represents a configuration parameter key indexed collection.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public sealed class ConfigParameterKeyedCollection : KeyedCollection<string, ConfigParameter>
    {


        /// <summary>
        /// Returns the key.
        /// </summary>
        /// <param name="item">The item to extract the key from.</param>
        /// <returns>The key.</returns>
        protected override string GetKeyForItem(ConfigParameter item)
        {
            // The collection is keyed by parameter name, so adding two parameters with the same
            // name throws ArgumentException.
            return item.Name;
        }

    }
    
}
