/*
 * Resolves prefixed property names for the SOX, RACI and SOXCOSO prefixes, after the base manager
 * has had first chance at them. SOX and RACI names are answered from the SOXBag of a BPD_Base
 * host, fetched through SOXManager.BagFromHostObject. SOXCOSO names are answered from Risk,
 * StructuredNote or ControlPoint sources, with stored ids resolved through SOXPlugin.Manager. Any
 * other SOXCOSO name falls back to reading a public property or field by reflection. Unknown names
 * and sources of the wrong type yield null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.Properties;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC
{
    public class PropertiesPrefixManager : IXTADOR.AM.Core.Runtime.PropertiesPrefixManager
    {
        public const string SoxPrefix = "SOX";
        public const string RaciPrefix = "RACI";
        public const string SoxCosoPrefix = "SOXCOSO";

        /// <summary>
        /// Returned by Prefixes; the same array instance is handed out on every call.
        /// </summary>
        public static readonly string[] AllPrefixes= new string[]{SoxPrefix, RaciPrefix, SoxCosoPrefix};

        public override string[] Prefixes
        {
            get
            {
                return AllPrefixes;
            }
        }

        /// <summary>
        /// Returns the value of a prefixed property for source, or null when the name is not
        /// recognized or the data is absent. The base implementation is asked first and wins
        /// whenever it returns non-null, so a name it already answers never reaches the SOX
        /// handling below.
        /// </summary>
        public override object GetValue(System.Collections.Generic.Dictionary<string, object> context, 
            string propertyName, object source)
        {
            object r = base.GetValue(context, propertyName, source);
            if(r!=null)
                return r;

            // Split the full name into prefix and property part with the base helpers. The switch
            // and comparisons below match the property part exactly and case-sensitively.
            string prefix = GetPropertyPrefix(propertyName);
            string property = GetPropertyName(propertyName);

            
            // SOX and RACI share one set of names read from the same bag, so for example
            // Accountable gives the same value under either prefix.
            if(prefix==SoxPrefix || prefix==RaciPrefix)
            {
                // Only BPD_Base hosts carry a bag; any other source, including null, ends here
                // with null. BagFromHostObject reuses the bag cached in the host's session
                // properties, so repeated calls see the same instance.
                SOXBag bag = source is BPD_Base ? SOXManager.BagFromHostObject((BPD_Base)source) : null;
                if(bag==null)
                    return null;
                else
                {
                    switch(property)
                    {
                        case "Risks.Names":
                            {
                                // Every entry of bag.Risks is cast to RiskInstance, and an entry
                                // of another type throws InvalidCastException out of this method.
                                // The result keeps the order and count of the risk list.
                                System.Collections.ArrayList risks = bag.Risks;
                                string[] riskNames = new string[risks.Count];
                                for (int i=0, n=risks.Count; i<n; i++)
                                    riskNames[i] = ((RiskInstance)risks[i]).Risk.RiskName;
                                return riskNames;
                            }
                        // Same walk as Risks.Names, but returns the Risk objects themselves in an
                        // object array.
                        case "Risks":
                            {
                                System.Collections.ArrayList risks = bag.Risks;
                                object[] riskNames = new object[risks.Count];
                                for (int i=0, n=risks.Count; i<n; i++)
                                    riskNames[i] = ((RiskInstance)risks[i]).Risk;
                                return riskNames;
                            }
                        case "ControlPoints.Names":
                            {
                                // A bag with no id list gives null, while an empty id list gives
                                // an empty array.
                                if(bag.ControlPointsIds==null)
                                    return null;
                                List<string> cpNames = new List<string>();
                                // Ids that FindControlPoint cannot resolve are dropped, so the
                                // result can be shorter than the id list: three stored ids, one of
                                // them unknown, yield two names.
                                foreach(string cpId in bag.ControlPointsIds)
                                {
                                    ControlPoint cp = SOXPlugin.Manager.FindControlPoint(cpId);
                                    if (cp != null)
                                        cpNames.Add(cp.Name);
                                }
                                return cpNames.ToArray();
                            }
                        // Same resolution as ControlPoints.Names, returning the ControlPoint
                        // objects instead of their names.
                        case "ControlPoints":
                            {
                                if(bag.ControlPointsIds==null)
                                    return null;
                                List<ControlPoint> cpNames = new List<ControlPoint>();
                                foreach(string cpId in bag.ControlPointsIds)
                                {
                                    ControlPoint cp = SOXPlugin.Manager.FindControlPoint(cpId);
                                    if (cp != null)
                                        cpNames.Add(cp);
                                }
                                return cpNames.ToArray();
                            }
                        // The remaining names return the bag's members as they are, with no
                        // conversion.
                        case "ActivityDefinition":
                            return bag.ActivityDefinition;
                        case "ActualComplianceRating":
                            return bag.ActualComplianceRating;
                        case "Evaluation":
                            return bag.Evaluation;
                        case "LastUpdated":
                            return bag.LastUpdated;
                        case "LastToUpdate":
                            return bag.LastToUpdate;
                        case "LastEvaluated":
                            return bag.LastEvaluated;
                        case "LastEvaluator":
                            return bag.LastEvaluator;
                        case "LastExternalReview":
                            return bag.LastExternalReview;
                        case "Accountable":
                            return bag.Accountable;
                        case "Responsible":
                            return bag.Responsible;
                        case "Supportive":
                            return bag.Supportive;
                        case "Consulted":
                            return bag.Consulted;
                        case "Informed":
                            return bag.Informed;
                        case "Verifies":
                            return bag.Verifies;
                        case "Signs":
                            return bag.Signs;
                        // A name not listed above returns null rather than throwing.
                        default:
                        {
                            return null;
                        }
                    }
                }
            }
            else if(prefix==SoxCosoPrefix)
            {
                
                // For these names the source must be a Risk; any other source, or a Risk whose
                // assertion list is null, gives null.
                if(property=="Assertions.Names" || property=="Assertions")
                {
                    Risk r1 = source as Risk;
                    System.Collections.ArrayList assertions = r1!=null ? r1.Assertions : null;
                    if(assertions==null)
                        return null;
                    
                    ConfigManager manager = SOXPlugin.Manager;
                    List<SOXAssertion> assertions1 = new List<SOXAssertion>();
                    for(int i=0, n=assertions.Count;i<n;i++)
                    {
                        // Entries that are not strings are skipped, and ids that FindAssertion
                        // cannot resolve are dropped.
                        string assertionId = assertions[i] as string;
                        if(assertionId==null)
                            continue;
                        
                        SOXAssertion element = manager.FindAssertion(assertionId);
                        if(element!=null) 
                            assertions1.Add(element);
                    }
                    
                    // Assertions returns a SOXAssertion array. Assertions.Names returns a
                    // List<string> of the non-null Criteria values, so it can be shorter than the
                    // resolved list.
                    if(property=="Assertions")
                        return assertions1.ToArray();
                    else
                    {
                        List<string> names1 = new List<string>();
                        foreach(SOXAssertion i in assertions1)
                        {                       
                            string name = i.Criteria;
                            if(name!=null)
                                names1.Add(name);
                        }
                        return names1;
                    }

                }
                else if(property=="ControlPoints.Names" || property=="ControlPoints")
                {
                    // Same pattern as Assertions, applied to the Risk's control point ids resolved
                    // with FindControlPoint; ControlPoints.Names also returns a List<string>.
                    Risk r1 = source as Risk;
                    System.Collections.ArrayList cpIds = r1!=null ? r1.ControlPoints : null;
                    if(cpIds==null)
                        return null;
                    
                    ConfigManager manager = SOXPlugin.Manager;
                    List<ControlPoint> cps = new List<ControlPoint>();
                    for(int i=0, n=cpIds.Count;i<n;i++)
                    {
                        string esId = cpIds[i] as string;
                        if(esId==null)
                            continue;
                        
                        ControlPoint element = manager.FindControlPoint(esId);
                        if(element!=null) 
                            cps.Add(element);
                    }
                    
                    if(property=="ControlPoints")
                        return cps.ToArray();
                    else
                    {
                        List<string> names1 = new List<string>();
                        foreach(ControlPoint i in cps)
                        {                       
                            string name = i.Name;
                            if(name!=null)
                                names1.Add(name);
                        }
                        return names1;
                    }
                }
                else if (property == "SubNotes.Names" || property=="SubNotes")
                {
                    // Here the source must be a StructuredNote. SubNotes returns the stored
                    // objects directly with no lookup, and every entry is cast to StructuredNote
                    // when names are collected.
                    StructuredNote r1 = source as StructuredNote;
                    ArrayList subNotes = r1 != null ? r1.SubNotes : null;
                    if (subNotes == null)
                        return null;
                    if (property == "SubNotes")
                        return subNotes.ToArray();
                    else
                    {
                        List<string> names1 = new List<string>();
                        foreach (StructuredNote i in subNotes)
                        {
                            string name = i.Name;
                            if (name != null)
                                names1.Add(name);
                        }
                        // Unlike the two Risk cases, these names come back as a string array.
                        return names1.ToArray();
                    }
                }
                else if (property == "Tests.Names" || property=="Tests")
                {
                    // Here the source must be a ControlPoint. Its test ids are resolved with
                    // FindTest, skipping non-string entries and unknown ids.
                    ControlPoint r1 = source as ControlPoint;
                    ArrayList tests = r1 != null ? r1.Tests : null;
                    if (tests == null)
                        return null;
                    ConfigManager manager = SOXPlugin.Manager;
                    List<StructuredNote> ts = new List<StructuredNote>();
                    for (int i = 0, n = tests.Count; i < n; i++)
                    {
                        string esId = tests[i] as string;
                        if (esId == null)
                            continue;

                        StructuredNote element = manager.FindTest(esId);
                        if (element != null)
                            ts.Add(element);
                    }

                    if(property=="Tests")
                        return ts.ToArray();
                    else 
                    {
                        List<string> names1 = new List<string>();
                        foreach (StructuredNote i in ts)
                        {
                            string name = i.Name;
                            if (name != null)
                                names1.Add(name);
                        }
                        // Only non-null names are kept, returned as a string array.
                        return names1.ToArray();
                    }
                }
                else
                {
                    // Fallback for any other SOXCOSO name: read a public property of exactly that
                    // name from the source's runtime type, or failing that a public field. If
                    // neither exists, the result is null.
                    try
                    {
                        object v = null;
                        System.Type t = source.GetType();
                        System.Reflection.PropertyInfo pi = t.GetProperty(property);
                        if(pi!=null)
                            v = pi.GetValue(source, null);
                        else 
                        {
                            System.Reflection.FieldInfo fi = t.GetField(property);
                            v = fi!=null ? fi.GetValue(source) : null;
                        }
                        return v;
                    }
                    catch(Exception ex)
                    {
                        // Any failure, such as a null source or a getter that throws, is logged as
                        // a warning under the plugin id and turned into null.
                        SOXPlugin.Instance.Log(new Status(StatusSeverities.Warning,"IXTADOR.AM.SOXC",0,"",ex));
                        return null;
                    }

                } 

            }

            // Reached only for a prefix other than the three handled above.
            return null;

        }
    }
}
