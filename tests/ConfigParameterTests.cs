/*
 * Tests for ConfigParameterDefinition and ConfigParameter. Each definition factory sets its Type
 * and only the fields that kind of parameter uses, leaving the rest as empty strings. The array
 * drop-down overload escapes commas and refuses null. A ConfigParameter exposes its value through
 * Value or SecureValue depending on how it was built, and the other accessor throws. The keyed
 * collection looks parameters up by name, refuses duplicate names and drops secure strings when
 * serialized.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using Microsoft.MetadirectoryServices;
using Xunit;

namespace Security.Tests
{
    public class ConfigParameterDefinitionTests
    {
        /// <summary>
        /// Compares all five fields, so a factory that fills a field its kind should leave empty
        /// also fails.
        /// </summary>
        private static void AssertDefinition(ConfigParameterDefinition definition, ConfigParameterType type, string name, string text, string validation, string defaultValue)
        {
            Assert.Equal(type, definition.Type);
            Assert.Equal(name, definition.Name);
            Assert.Equal(text, definition.Text);
            Assert.Equal(validation, definition.Validation);
            Assert.Equal(defaultValue, definition.DefaultValue);
        }

        [Fact]
        public void EachFactoryGivesItsKind()
        {
            AssertDefinition(ConfigParameterDefinition.CreateStringParameter("host", "^.+$", "localhost"), ConfigParameterType.String, "host", "", "^.+$", "localhost");
            AssertDefinition(ConfigParameterDefinition.CreateEncryptedStringParameter("password", ""), ConfigParameterType.EncryptedString, "password", "", "", "");
            // A label puts its argument in Text and leaves Name empty, unlike the other kinds.
            AssertDefinition(ConfigParameterDefinition.CreateLabelParameter("Connection"), ConfigParameterType.Label, "", "Connection", "", "");
            AssertDefinition(ConfigParameterDefinition.CreateTextParameter("query", "select"), ConfigParameterType.Text, "query", "", "", "select");
            // A divider takes no arguments and has every field empty.
            AssertDefinition(ConfigParameterDefinition.CreateDividerParameter(), ConfigParameterType.Divider, "", "", "", "");
            AssertDefinition(ConfigParameterDefinition.CreateFileParameter("map", "map.xml"), ConfigParameterType.File, "map", "", "", "map.xml");
            // Without a default, a check box's DefaultValue is the empty string, while
            // CheckBoxDefault reads false (see the last check of
            // CheckBoxDefaultIsStoredAsOneOrZero).
            AssertDefinition(ConfigParameterDefinition.CreateCheckBoxParameter("ssl"), ConfigParameterType.CheckBox, "ssl", "", "", "");

            // The string overload keeps the validation exactly as given, with no escaping and no
            // trailing comma.
            ConfigParameterDefinition dropDown = ConfigParameterDefinition.CreateDropDownParameter("mode", "full,delta", true, "full");
            AssertDefinition(dropDown, ConfigParameterType.DropDown, "mode", "", "full,delta", "full");
            Assert.True(dropDown.DropDownExtensible);
        }

        [Fact]
        public void ArrayDropDownEscapesCommasAndRefusesNull()
        {
            ConfigParameterDefinition dropDown = ConfigParameterDefinition.CreateDropDownParameter("mode", new[] { "a", "b,c" }, false);
            // Each value is followed by a comma, and a comma inside a value gets a backslash:
            // {"a","b,c"} becomes a,b\,c, and the default is empty.
            AssertDefinition(dropDown, ConfigParameterType.DropDown, "mode", "", "a,b\\,c,", "");

            // The exception names the parameter "values".
            ArgumentNullException e = Assert.Throws<ArgumentNullException>(() => ConfigParameterDefinition.CreateDropDownParameter("mode", (string[])null, false));
            Assert.Equal("values", e.ParamName);
        }

        [Fact]
        public void CheckBoxDefaultIsStoredAsOneOrZero()
        {
            ConfigParameterDefinition on = ConfigParameterDefinition.CreateCheckBoxParameter("ssl", true);
            ConfigParameterDefinition off = ConfigParameterDefinition.CreateCheckBoxParameter("ssl", false);
            // true is stored as "1" and false as "0"; CheckBoxDefault reads the flag back from
            // that string.
            Assert.Equal("1", on.DefaultValue);
            Assert.True(on.CheckBoxDefault);
            Assert.Equal("0", off.DefaultValue);
            Assert.False(off.CheckBoxDefault);
            Assert.False(ConfigParameterDefinition.CreateCheckBoxParameter("ssl").CheckBoxDefault);
        }
    }

    public class ConfigParameterTests
    {
        /// <summary>
        /// Builds the SecureString one character at a time, since it takes no plain string.
        /// </summary>
        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
                secure.AppendChar(c);
            return secure;
        }

        [Fact]
        public void ValueAndSecureValueRefuseTheWrongKindOfParameter()
        {
            // The two-argument constructor makes an unencrypted parameter: Value works and
            // SecureValue throws.
            var plain = new ConfigParameter("user", "admin");
            Assert.Equal("admin", plain.Value);
            Assert.Equal("Unencrypted parameter should be retrieved using the Value property.",
                Assert.Throws<InvalidOperationException>(() => plain.SecureValue).Message);

            // With the flag set, the parameter counts as encrypted yet holds plain text, so Value
            // still returns it and SecureValue refuses with a message of its own.
            var encrypted = new ConfigParameter("password", "secret", true);
            Assert.Equal("secret", encrypted.Value);
            Assert.Equal("Extensible Connectivity MA 1 encrypted parameter should be retrieved using the Value property.",
                Assert.Throws<InvalidOperationException>(() => encrypted.SecureValue).Message);

            SecureString secret = Secure("secret");
            // Built from a SecureString, the parameter is encrypted, returns that same instance
            // from SecureValue, and throws on Value.
            var secure = new ConfigParameter("password", secret);
            Assert.True(secure.IsEncrypted);
            Assert.Same(secret, secure.SecureValue);
            Assert.Equal("Encrypted parameter should be retrieved using the SecureValue property.",
                Assert.Throws<InvalidOperationException>(() => secure.Value).Message);
        }

        [Fact]
        public void KeyedCollectionFindsByNameAndRefusesDuplicates()
        {
            // Entries are keyed by parameter name; the second "user" makes Add throw
            // ArgumentException.
            var parameters = new ConfigParameterKeyedCollection { new ConfigParameter("user", "admin"), new ConfigParameter("host", "localhost") };
            Assert.Equal("localhost", parameters["host"].Value);
            Assert.Throws<ArgumentException>(() => parameters.Add(new ConfigParameter("user", "other")));
        }

        [Fact]
        public void SerializationDropsTheSecureStringAndKeepsPlainValues()
        {
            var parameters = new ConfigParameterKeyedCollection { new ConfigParameter("user", "admin"), new ConfigParameter("password", Secure("secret")) };
            // A BinaryFormatter round trip, which the collection and its parameters must support.
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, parameters);
                stream.Position = 0;
                var copy = (ConfigParameterKeyedCollection)formatter.Deserialize(stream);
                Assert.Equal("admin", copy["user"].Value);
                // The encrypted entry survives under its name, but its SecureValue comes back null
                // while plain values are kept.
                Assert.Null(copy["password"].SecureValue);
            }
        }
    }
}
