using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Runtime.InteropServices;

namespace JalvoTo.Shared
{
	#region LicenseProvider

	/// <summary>
	/// License provider that takes license keys from storages registered per type, from keys
	/// saved in the license context, or from license data embedded in the resources of
	/// registered assemblies.
	/// </summary>
	[ComVisible(false)]
	internal sealed class ResourceLicenseProvider : LicenseProvider
	{
		#region Embedded License Variables

		/// <summary>
		/// Keyed by the licensed Type; each value is the ITrialStorage given to SetCachedLicense.
		/// The table is static, so every provider instance shares it.
		/// </summary>
		internal static readonly Hashtable LicenseCache = new Hashtable();
		/// <summary>List of assemblies that need resource scanning (calling RegisterAssembly adds an assembly to the list).</summary>
		internal static readonly ArrayList LoadedAssemblies = new ArrayList();

		#endregion

		#region Embedded License Methods

		/// <summary>
		/// Adds an assembly that should be scanned for embedded license data. <BR />
		/// * Must be called before the licenses are used otherwise they will not be found.
		/// </summary>
		/// <param name="assembly">The assembly that should be scanned for embedded license data.</param>
		public static void RegisterAssembly(Assembly assembly)
		{
			// Duplicates are not checked, so an assembly registered twice is scanned twice.
			// Assemblies are scanned in the order they were registered.
			int index = LoadedAssemblies.Add(assembly);
		}

		/// <summary>
		/// Sets the license storage that should be used for the given type.
		/// </summary>
		/// <param name="type">The type that is licensed.</param>
		/// <param name="storage">The storage holding the license for the specified type.</param>
		public static void SetCachedLicense(Type type, ITrialStorage storage)
		{
			// Replaces any storage already registered for the type.
			LicenseCache[type] = storage;
		}

		/// <summary>
		/// Gets the license storage registered for the given type through SetCachedLicense.
		/// </summary>
		/// <param name="type">The type that needs a license.</param>
		/// <returns>The license associated with the specified type.</returns>
		public static ITrialStorage GetCachedLicense(Type type)
		{
			// Returns null when nothing is registered for the type.
			return LicenseCache[type] as ITrialStorage;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// This method is responsible for providing the correct license.  This provider first looks
		/// in the list of licenses that were added through SetCachedLicense, then it looks for a saved
		/// key and in the list of embedded resources; if anything fails it returns null.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// Any exception raised below ends in the null return at the bottom, whatever
			// allowExceptions says.
			try
			{
				ITrialStorage license = null;
				license = LicenseCache[type] as ITrialStorage;
				string extraKey;

				// First if this is a runtime license then grab whatever is the current license and or create a new key if licensed
				if (context.UsageMode == LicenseUsageMode.Runtime)
				{
					if (license == null)
						return null;

					// A key already held by the storage is kept; one is loaded only when it is
					// missing.
					if (StringUtil.IsNullOrEmpty(license.Key))
					{
						bool isMap = license.LoadKey();
					}

					// The key chosen here is saved under the type, and the design-time path below
					// reads it back first.
					extraKey = (license.UsesGeneratedKey) ? license.GenerateKey() : license.Key;
					context.SetSavedLicenseKey(type, extraKey);

					return new TrialLicense(license);
				}

				// Then... try to see if there is a saved key from a previous license
				string key = context.GetSavedLicenseKey(type, null);
				// A saved key wins; the resources are scanned only when no key was saved.
				if (!StringUtil.IsNullOrEmpty(key))
					license.Key = key;
				else
				{
					// Then... check to see if we have this assembly added for licensing scanning
					foreach (Assembly assembly in LoadedAssemblies)
					{
						// For the given assembly, loop through all manifest resources
						// looking for one that ends with the file name we are looking for.
						foreach (string resourceName in assembly.GetManifestResourceNames())
						{
							// The resource name is lower-cased before the suffix test.
							if (resourceName.ToLower().EndsWith(StringTable.Get(37592)))
							{
								// We found the file... we want to check and see if it is the key our license control
								// expects... so we will deserialize it to check the identity, this is an under the scene thing, the
								// user is oblivious to this happening.
								Stream stream = assembly.GetManifestResourceStream(resourceName);
								if (stream != null)
								{
									System.Runtime.Serialization.IFormatter fmt =
										new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
									// The payload must be an object array whose second element is
									// a Hashtable keyed by assembly-qualified type name. Any other
									// shape makes the cast below throw, and the lookup returns
									// null.
									object[] oAry = fmt.Deserialize(stream) as object[];
									stream.Close();

									if (oAry != null)
									{
										Hashtable table = (Hashtable) oAry[1];
										key = table[type.AssemblyQualifiedName] as string;
										// Every matching resource is read, so a key from a later
										// resource overwrites an earlier one.
										if (!StringUtil.IsNullOrEmpty(key))
											license.Key = key;
									}
								}
							}
						}
					}
				}

				// A license is returned even when no key was found.
				return new TrialLicense(license);
			}
			catch
			{
			}

			return null;
		}
		#endregion
	}
	#endregion
}
