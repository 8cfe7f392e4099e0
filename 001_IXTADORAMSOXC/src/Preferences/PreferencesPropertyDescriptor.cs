/*
 * Wraps an existing property descriptor so that display name, category and description come from
 * SOXPlugin.Message.GetString under keys built from the property name. When the lookup yields null
 * or empty, it falls back to the wrapped descriptor, and every value operation passes straight
 * through to it.
 */
using System;
using System.ComponentModel;

namespace IXTADOR.AM.SOXC.Preferences
{
	public class PreferencesPropertyDescriptor : PropertyDescriptor
	{
		private PropertyDescriptor baseProp;

		/// <summary>
		/// base(baseProp) copies the name and attributes from the wrapped descriptor, which is also
		/// kept for delegation.
		/// </summary>
		public PreferencesPropertyDescriptor(PropertyDescriptor baseProp, Attribute[] filter) : base(baseProp)
		{
			this.baseProp= baseProp;
		}
		public override string Name
		{
			get { return baseProp.Name; }
		}

		public override string Category
		{
			get 
			{
				// For a property named RiskColor the key is "PrefProp.RiskColor.Cat". Description
				// uses the ".Desc" suffix, and DisplayName uses the bare "PrefProp.RiskColor".
				string ret= SOXPlugin.Message.GetString("PrefProp."+Name +".Cat");
				if (ret!= null && ret!= "")
					return ret;
				else
					return baseProp.Category;
			}
		}

		public override string Description
		{
			get
			{
				string ret= SOXPlugin.Message.GetString("PrefProp."+Name +".Desc");
				if (ret!= null && ret!= "")
					return ret;
				else
					return baseProp.Description;
			}
		}

		public override string DisplayName
		{
			get 
			{ 
				string ret= SOXPlugin.Message.GetString("PrefProp."+Name);
				// A missing or empty entry falls back to the raw property name, not to the wrapped
				// descriptor's DisplayName.
				if (ret!= null && ret!= "")
					return ret;
				else
					return baseProp.Name;
			}
        }

		public override bool IsReadOnly
		{
			get { return baseProp.IsReadOnly; }
		}

		public override bool CanResetValue(object component)
		{
			return baseProp.CanResetValue(component);
		}

		public override Type ComponentType
		{
			get { return baseProp.ComponentType; }
		}

		public override object GetValue(object component)
		{
			return baseProp.GetValue(component);
		}

		public override  Type PropertyType
		{
			get { return baseProp.PropertyType; }
		}

		public override void ResetValue(object component)
		{
				baseProp.ResetValue(component);
		}

		public override void SetValue(object component, object Value)
		{             
			baseProp.SetValue(component, Value); 
		}

		public override bool ShouldSerializeValue(object component)
		{
			return baseProp.ShouldSerializeValue(component);
		}
	}
}
