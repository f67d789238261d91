using System.Runtime.InteropServices;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// Data type of an attribute.
    /// </summary>
    [ComVisible(true)]
    public enum AttributeType
    {
        Undefined,
        String,
        Integer,
        Reference,
        Binary,
        Boolean
    }

    /// <summary>
    /// Type of a configuration parameter, as the UI shows it.
    /// </summary>
    [ComVisible(true)]
    public enum ConfigParameterType
    {
        String,
        EncryptedString,
        Label,
        Text,
        DropDown,
        CheckBox,
        Divider,
        File
    }

    /// <summary>
    /// Type of a change to one value of an attribute.
    /// </summary>
    [ComVisible(true)]
    public enum ValueModificationType
    {
        Add,
        Delete
    }

    /// <summary>
    /// Type of a change to an attribute.
    /// </summary>
    [ComVisible(true)]
    public enum AttributeModificationType
    {
        Add,
        Delete
    }

    /// <summary>
    /// Type of a change to a connector space object.
    /// </summary>
    [ComVisible(true)]
    public enum ObjectModificationType
    {
        Unconfigured
    }

    /// <summary>
    /// Result of importing a connector space object.
    /// </summary>
    [ComVisible(true)]
    public enum MAImportError
    {
        Success
    }

    /// <summary>
    /// Result of exporting a connector space object.
    /// </summary>
    [ComVisible(true)]
    public enum MAExportError
    {
        Success
    }
}
