/*
 * Resolves properties under the "Content" prefix for documentation tree elements, reading names,
 * link data and project settings from the element given as source. The base manager is asked
 * first. Otherwise both the prefix and the property name are matched without regard to case. Each
 * property applies only to the element type that carries it, and any other element gives null.
 */
using System;
using System.Collections.Generic;
using IXTADOR.AM.Core.Runtime;

using Os = IXTADOR.AM.Core.AMDOS.OperatingSystem;

namespace IXTADOR.AM.Core.Documentation
{
	public class ContentPrefixManager : PropertiesPrefixManager
	{
		public const string Prefix = "Content";
		public const string PrefixLower = "content";

		/// <summary>
		/// Only the mixed-case form is listed here, while matching in GetValue uses PrefixLower
		/// against the lowered request prefix.
		/// </summary>
		public static readonly string[] AllPrefixes = new string[] { Prefix };

		public override string[] Prefixes
		{
			get { return ContentPrefixManager.AllPrefixes; }
		}

		/// <summary>
		/// Key of the pair returned for the "content" property; the "hyperlink" property uses the
		/// link's own name as key instead.
		/// </summary>
		public const string ContentKey = "%%*.*.*.Content%%";

		public override object GetValue(Dictionary<string, object> context, string propertyName, object source)
		{
			// A non-null value from the base manager takes precedence over anything resolved here.
			object value = base.GetValue(context, propertyName, source);
			if (value != null)
				return value;

			string prefix = GetPropertyPrefix(propertyName);
			string pn = GetPropertyName(propertyName);
			// Lowered so that the switch matches any casing, for example "IsImage" and "isimage"
			// alike.
			string spn = pn.ToLowerInvariant();
			// A request under any other prefix yields null.
			if (ContentPrefixManager.PrefixLower != prefix.ToLowerInvariant())
				return null;

			DocumentationElement element = source as DocumentationElement;
			if (element == null)
				return null;

			switch (spn)
			{
				case "name":
					return element.Name;
				case "exportname":
					return element.ExportName;
				case "description":
					{
						DocumentationSection section = element as DocumentationSection;
						if (section == null)
							return null;
						return section.Description;
					}
				case "path":
					{
						DocumentationLink link = element as DocumentationLink;
						if (link == null)
							return null;
						if (link.Path == null)
							return null;
						return link.Path.ToOSString();
					}
				// A property named like the prefix itself returns the link path paired with
				// ContentKey.
				case PrefixLower:
					{
						DocumentationLink link = element as DocumentationLink;
						if (link == null || link.Path == null)
							return null;
						return new KeyValuePair<string, string>(ContentKey,
							link.Path.ToOSString());
					}
				case "hyperlink":
					{
						DocumentationLink link = element as DocumentationLink;
						if (link == null || link.Path == null)
							return null;
						return new KeyValuePair<string, string>(link.Name,
							link.Path.ToOSString());
					}

				// The flags come back boxed as bool, and null means the source is not a link,
				// which a caller can tell apart from false.
				case "istemplate":
					{
						DocumentationLink link = element as DocumentationLink;
						if (link == null)
							return null;
						return link.IsTemplate;
					}
				case "isimage":
					{
						DocumentationLink link = element as DocumentationLink;
						if (link == null)
							return null;
						return link.IsImage;
					}
				case "isdocument":
					{
						DocumentationLink link = element as DocumentationLink;
						if (link == null)
							return null;
						return link.IsDocument;
					}

				// Project settings are read only from DocumentationProjectData elements.
				case "flattenhierarchy":
					{
						DocumentationProjectData projectData = element as DocumentationProjectData;
						if (projectData == null)
							return null;
						return projectData.FlattenHierarchy;
					}
				case "mappingfileid":
					{
						DocumentationProjectData projectData = element as DocumentationProjectData;
						if (projectData == null)
							return null;
						return projectData.MappingFileId;
					}
				case "projectobjects":
					{
						DocumentationProjectData projectData = element as DocumentationProjectData;
						if (projectData == null)
							return null;
						return projectData.Objects;
					}
			}

			// Unknown property names yield null, the same as a wrong element type.
			return null;
		}
	}
}
