/*
 * Holds the display preferences for diagrams and tables. These are colors per item category,
 * background and break colors for pools, lanes and subprocesses, header and cell fonts, a label
 * prefix, the header row height and a header wrap flag, each backed by a private field whose
 * initializer supplies the default. The class implements ICustomTypeDescriptor so that a property
 * browser sees every public property through a PreferencesPropertyDescriptor. That descriptor
 * swaps in looked-up display names, categories and descriptions while reading and writing values
 * on this same instance. All other descriptor queries go to TypeDescriptor with custom-descriptor
 * lookup switched off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

namespace IXTADOR.AM.SOXC.Preferences
{
	public class PreferencesContainer:ICustomTypeDescriptor
	{
		#region Properties
		/// <summary>
		/// Each color property is a plain get/set over its field, and the setter stores any value
		/// as given, Color.Empty included.
		/// </summary>
		public System.Drawing.Color ProcessRelatedColor
		{
			get
			{
				return processrelatedcolor;
			}
			set
			{
				processrelatedcolor = value;
			}
		}

		public System.Drawing.Color ComplianceColor
		{
			get
			{
				return compliancecolor;
			}
			set
			{
				compliancecolor = value;
			}
		}
		public System.Drawing.Color ControlPointColor
		{
			get
			{
				return controlpointcolor;
			}
			set
			{
				controlpointcolor = value;
			}
		}

		public System.Drawing.Color RiskColor
		{
			get
			{
				return riskcolor;
			}
			set
			{
				riskcolor = value;
			}
		}

		public System.Drawing.Color CosoColor
		{
			get
			{
				return cosocolor;
			}
			set
			{
				cosocolor = value;
			}
		}
		public System.Drawing.Color AssertionColor
		{
			get
			{
				return assertioncolor;
			}
			set
			{
				assertioncolor = value;
			}
		}

		/// <summary>
		/// Defaults to "(S) " with its trailing space, and the setter stores null or an empty
		/// string unchanged.
		/// </summary>
		public string LabelPrefix
		{
			get
			{
				return labelprefix;
			}
			set
			{
				labelprefix = value;
			}
		}

		public System.Drawing.Color PoolBackgroundColor
		{
			get
			{
				return poolbackgroundcolor;
			}
			set
			{
				poolbackgroundcolor = value;
			}
		}

		public System.Drawing.Color LaneBackgroundColor
		{
			get
			{
				return lanebackgroundcolor;
			}
			set
			{
				lanebackgroundcolor = value;
			}
		}

		public System.Drawing.Color SubprocessBackgroundColor
		{
			get
			{
				return subprocessbackgroundcolor;
			}
			set
			{
				subprocessbackgroundcolor = value;
			}
		}
		public System.Drawing.Color LabelBackgroundColor
		{
			get
			{
				return labelbackgroundcolor;
			}
			set
			{
				labelbackgroundcolor = value;
			}
		}
		
		/// <summary>
		/// FontConverter lets design-time tools turn the Font into a text form of family and size,
		/// and back, for editing.
		/// </summary>
		[TypeConverter(typeof(System.Drawing.FontConverter))]
		public System.Drawing.Font HeaderFont
		{
			get
			{
				return headerfont;
			}
			set
			{
				headerfont = value;
			}
		}

		[TypeConverter(typeof(System.Drawing.FontConverter))]
		public System.Drawing.Font CellFont
		{
			get
			{
				return cellfont;
			}
			set
			{
				cellfont = value;
			}
		}

		public System.Drawing.Color HeaderFontColor
		{
			get
			{
				return headerfontcolor;
			}
			set
			{
				headerfontcolor = value;
			}
		}

		public System.Drawing.Color CellFontColor
		{
			get
			{
				return cellfontcolor;
			}
			set
			{
				cellfontcolor = value;
			}
		}
		/// <summary>
		/// Defaults to 35, and the setter accepts any int with no lower bound.
		/// </summary>
		private int headerRowHeight = 35;
		public int HeaderRowHeight
		{
			get
			{
				return headerRowHeight;
			}
			set
			{
				headerRowHeight = value;
			}
		}

		private Color headerCellColor = Color.Gray;
		public System.Drawing.Color HeaderCellColor
		{
			get
			{
				return headerCellColor;
			}
			set
			{
				headerCellColor = value;
			}
		}

		private Color diagramBreakColor = Color.LightSteelBlue;
		public Color DiagramBreakColor
		{
			get
			{
				return diagramBreakColor;
			}
			set
			{
				diagramBreakColor = value;
			}
		}

		private Color poolBreakColor = Color.LightCyan;
		public Color PoolBreakColor
		{
			get
			{
				return poolBreakColor;
			}
			set
			{
				poolBreakColor = value;
			}
		}

		private Color laneBreakColor = Color.Wheat;
		public Color LaneBreakColor
		{
			get
			{
				return laneBreakColor;
			}
			set
			{
				laneBreakColor = value;
			}
		}

		private bool wrapHeaderCellText = true;
		public bool WrapHeaderCellText
		{
			get
			{
				return wrapHeaderCellText;
			}
			set
			{
				wrapHeaderCellText = value;
			}
		}
		#endregion

		#region Private fields for properties
		/// <summary>
		/// Each instance creates two separate 10-point Microsoft Sans Serif Font objects, so by
		/// default the header and cell fonts never share one reference.
		/// </summary>
		private System.Drawing.Font headerfont = new System.Drawing.Font("Microsoft Sans Serif",10);
		private System.Drawing.Font cellfont = new System.Drawing.Font("Microsoft Sans Serif",10);
		private System.Drawing.Color headerfontcolor = System.Drawing.Color.White;
		private System.Drawing.Color cellfontcolor = System.Drawing.Color.Black;
		private System.Drawing.Color labelbackgroundcolor = System.Drawing.Color.Transparent;

		private string labelprefix = "(S) ";
		private System.Drawing.Color poolbackgroundcolor = System.Drawing.Color.Transparent;
		private System.Drawing.Color lanebackgroundcolor = System.Drawing.Color.Transparent;
		private System.Drawing.Color subprocessbackgroundcolor = System.Drawing.Color.Transparent;

		/// <summary>
		/// Assertion and Coso both default to Yellow, and risk and compliance both default to
		/// LightPink, so those pairs look alike until one is changed.
		/// </summary>
		private System.Drawing.Color assertioncolor = System.Drawing.Color.Yellow;
		private System.Drawing.Color cosocolor = System.Drawing.Color.Yellow;
		private System.Drawing.Color riskcolor = System.Drawing.Color.LightPink;
		private System.Drawing.Color controlpointcolor = System.Drawing.Color.LightSkyBlue;
		private System.Drawing.Color compliancecolor = System.Drawing.Color.LightPink;
		private System.Drawing.Color processrelatedcolor = System.Drawing.Color.Gold;

		#endregion

		/// <summary>
		/// Nothing to set up here, because every default comes from a field initializer.
		/// </summary>
		public PreferencesContainer()
		{
		}

		#region ICustomTypeDescriptor Implementations
		// Wraps the base descriptors for all the properties
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] filter)
		{
			// Asking by Type rather than by instance keeps TypeDescriptor from calling back into
			// this ICustomTypeDescriptor, which would recurse endlessly. The filter is applied
			// here, so only matching properties get wrapped.
			PropertyDescriptorCollection baseProps= TypeDescriptor.GetProperties(this.GetType(), filter);

			// Add custom property descriptors
			PropertyDescriptor[] extProps= new PropertyDescriptor[baseProps.Count];
		
			// One wrapper is made per base descriptor, in the same order, and an empty result
			// gives an empty array and collection.
			for (int i = 0; i < baseProps.Count; i++)
			{
				extProps[i]= new PreferencesPropertyDescriptor(baseProps[i], filter);
				String s= baseProps[i].DisplayName;
				String t= ((PreferencesPropertyDescriptor)(extProps[i])).DisplayName;
			}

			return new PropertyDescriptorCollection(extProps);
		}

		/// <summary>
		/// These members pass true for noCustomTypeDesc, so TypeDescriptor reports the type's own
		/// metadata instead of re-entering this implementation.
		/// </summary>
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		String ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		/// <summary>
		/// The parameterless overload returns the unwrapped descriptors, so callers using it see
		/// raw property names and no looked-up category or description.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return TypeDescriptor.GetProperties(this, true);
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		/// <summary>
		/// Every property lives on this object, so each descriptor's GetValue and SetValue act on
		/// this instance.
		/// </summary>
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
		#endregion
	}
}
