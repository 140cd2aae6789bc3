/*
 * Expands %name% tokens in text by asking an ordered list of source objects for each name.
 * Substitute reruns SubstituteShallow until a pass leaves the text unchanged or the depth limit is
 * reached, so a value that itself holds tokens is expanded in a later pass. TryGetValue walks
 * Order and takes the first source that answers. A WMI search object is queried through its own
 * TryGetProperty, a UserEnvironment source switches to environment lookups, and any other object
 * is read through its public properties. Failures are swallowed throughout, and callers see only
 * false, an empty string or the text built so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.IO.Compression;
using System.Management;
using IXVEVO.EnterpriseServices.Settings;

#region "Namespace"

namespace IXVEVO.EnterpriseServices.Settings.Substitution
{
    public class VariableSubstitutor
    {
        #region "Properties"

        /// <summary>
        /// The earliest source that resolves a name wins, so reordering changes results when two
        /// sources know the same name.
        /// </summary>
        public virtual SearchOrder Order { get; set; }

        #endregion "Properties"

        #region "Constructors"

        public VariableSubstitutor()
        {
            Order = new SearchOrder();

            // Leaves Order empty, and that emptiness is what makes SubstituteShallow add the
            // default sources on first use.
            Reset();
        }
        #endregion "Constructors"

        #region "Methods"

        /// <summary>
        /// Clearing does not turn lookups off: the next SubstituteShallow call sees an empty Order
        /// and restores the three defaults.
        /// </summary>
        public virtual void Reset()
        {
            Order.Clear();
        }

        /// <summary>
        /// At most maxDepth passes run, the first plus up to maxDepth - 1 in the loop, and a
        /// maxDepth of 1 or less gives a single pass. Example: if A expands to "%B%" and B to "x",
        /// "%A%" becomes "%B%", then "x"; a third pass returns "x" again and stops the loop. The
        /// comparison ignores case, so a pass that only changes letter case also ends it. A null
        /// input yields an empty string.
        /// </summary>
        public virtual string Substitute(string input, Int32 maxDepth = 10)
        {
            String output = String.Empty;
            String lastInput = String.Empty;
            try
            {
                lastInput = input;
                output = SubstituteShallow(input);
                // The loop body is empty on purpose: each iteration only swaps lastInput and output
                // and runs one more pass.
                for (Int32 compares = 1;
                          compares < maxDepth && !output.Equals(lastInput, StringComparison.InvariantCultureIgnoreCase);
                          lastInput = output, output = SubstituteShallow(output), compares++)
                {
                }
            }
            catch
            {
            }
            return output;
        }

        public virtual string SubstituteShallow(string input)
        {
            String output = String.Empty;
            // This runs before the try block, so the defaults are in place even when the input has
            // no tokens at all.
            if (Order.Count.Equals(0))
            {
                Order.AddRange(new List<Object>
                                   {
                                       new UserEnvironment(),
                                       new Win32_ComputerSystem(),
                                       new Win32_OperatingSystem()
                                   });
            }

            try
            {
                //on some file systems % is a legal character.
                //in this case '%name%' is used for localized system
                //user and environment variables.
                if (input.IndexOf('%') < 0)
                {
                    // Text without any '%' is returned as given. A null input throws on IndexOf,
                    // and the catch then returns an empty string.
                    return input;
                }

                var segments = new List<String>();
                var variables = new List<String>();
                Boolean isSegment = true;
                String temp = String.Empty;
                Char current = '\0';
                // Each '%' closes the current run and flips between literal and name mode, so
                // segments and names alternate, starting with a literal. Example: "a%X%b" gives
                // segments "a" and "b" and the single variable "X".
                for (Int32 index = 0; index < input.Length; index++)
                {
                    current = input[index];
                    switch (current)
                    {
                        case '%':
                            if (isSegment)
                            {
                                segments.Add(temp ?? "");
                            }
                            else
                            {
                                variables.Add(temp ?? "");
                            }

                            temp = String.Empty;
                            isSegment = !isSegment;
                            break;

                        default:
                            temp += current;
                            break;
                    }
                }

                //takes care of the closing '%'.
                if (isSegment)
                {
                    // With an even number of '%' the last run is literal text. With an odd number,
                    // the dangling name is turned back into literal text with its '%' restored, so
                    // "a%b" comes out as "a%b".
                    segments.Add(temp ?? "");
                }
                else
                {
                    //whoops?...huh? it ended
                    //an unmatched '%'?.....hm....giving you
                    //the benefit of the doubt....
                    segments.Add("%" + temp);
                }

                // Each name is emitted right after the segment before it. There are one or two
                // more segments than names, which the Count check allows for. A name that no
                // source resolves is dropped together with its '%' delimiters, so "a%NOPE%b"
                // becomes "ab".
                Int32 segmentIndex = 0;
                foreach (String s in segments)
                {
                    output += s;
                    if (variables.Count > segmentIndex)
                    {
                        String value = String.Empty;
                        if (TryGetValue(variables[segmentIndex], out value))
                        {
                            output += value;
                        }
                    }

                    segmentIndex++;
                }
            }
            catch
            {
            }
            return output;
        }

        /// <summary>
        /// When no source in Order resolves the name, the result is false and value is empty.
        /// </summary>
        public virtual Boolean TryGetValue(String name, out String value)
        {
            Boolean found = false;
            value = String.Empty;
            foreach (Object o in Order)
            {
                if (TryGetProperty(o, name, out value))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        public virtual Boolean TryGetProperty(Object target, String name, out String value)
        {
            Boolean found = false;
            value = String.Empty;

            // WMI sources are called through reflection on their TryGetProperty(String, out
            // String) overload, and Invoke dispatches virtually, so a subclass override is the one
            // that runs. The by-ref result is read back from the arguments array after Invoke, and
            // the name is passed on without removing any '%'.
            if (target is WMISearchBase)
            {
                var parameters = new Object[] {name, value};
                MethodInfo m = target.GetType()
                                     .GetMethod("TryGetProperty", new[] {typeof (String), typeof (String).MakeByRefType()});

                found = Convert.ToBoolean(m.Invoke(target, parameters));
                if (found)
                {
                    value = parameters[1] as String;
                }
                return found;
            }

            // A UserEnvironment source is never inspected for its own properties; it only switches
            // to the environment lookup chain.
            if (target is UserEnvironment)
            {
                //value environments get first crack.
                return TryGetEnvironmentVariable(name, out value);
            }

            try
            {
                String varName = ParseName(name);
                if (target != null)
                {
                    // Any other object is matched against its public properties by name, ignoring
                    // case. A property whose value is null makes ToString throw, and the catch
                    // turns that into false.
                    PropertyInfo[] props = target.GetType().GetProperties();
                    foreach (PropertyInfo p in props)
                    {
                        if (p.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            value = p.GetValue(target, null).ToString();
                            if (value == null)
                            {
                                break;
                            }
                            found = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return found;
        }

        /// <summary>
        /// Unlike the object overload, this reads static properties only and matches names
        /// case-sensitively, so "MachineName" resolves against Environment but "machinename" does
        /// not. An instance property fails in GetValue(null), and the lookup ends up false.
        /// </summary>
        public virtual Boolean TryGetProperty(Type target, String name, out String value)
        {
            Boolean found = false;
            value = String.Empty;

            try
            {
                String varName = ParseName(name);

                if (target != null)
                {
                    PropertyInfo[] props = target.GetProperties();
                    foreach (PropertyInfo p in props)
                    {
                        if (p.Name.Equals(varName, StringComparison.InvariantCulture))
                        {
                            value = p.GetValue(null, null).ToString();
                            if (value == null)
                            {
                                value = String.Empty;
                                break;
                            }
                            found = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return found;
        }

        /// <summary>
        /// Three lookups run in turn: a process environment variable, then Environment members,
        /// then a special folder. An empty variable counts as missing and falls through, so a name
        /// such as Desktop that is neither a variable nor an Environment property reaches the
        /// special folder step.
        /// </summary>
        protected virtual Boolean TryGetEnvironmentVariable(string name, out string value)
        {
            Boolean found = false;
            value = String.Empty;

            try
            {
                value = Environment.GetEnvironmentVariable(ParseName(name));
                if (String.IsNullOrEmpty(value))
                {
                    value = String.Empty;
                }
                else
                {
                    found = true;
                }
            }
            catch
            {
            }

            if (!found)
            {
                found = TryGetEnvironmentObjectProperty(name, out value);
            }

            if (!found)
            {
                found = TryGetEnvironmentSpecialFolder(name, out value);
            }

            return found;
        }

        protected virtual bool TryGetEnvironmentObjectProperty(String name, out String value)
        {
            Boolean found = false;
            value = String.Empty;

            String varName = ParseName(name);
            try
            {
                // These two names are matched after upper-casing, so they work in any case. Both
                // join their items with single spaces and no quoting; for example, drives "C:\"
                // and "D:\" give "C:\ D:\".
                switch (varName.ToUpper())
                {
                        //The first couple of properties require special handling.
                    case "LOGICALDRIVES":
                        foreach (String s in Environment.GetLogicalDrives())
                        {
                            if (value.Length > 0)
                            {
                                value += " ";
                            }

                            value += s;
                            found = true;
                        }
                        break;

                    case "COMMANDLINEARGS":
                        foreach (String s in Environment.GetCommandLineArgs())
                        {
                            if (value.Length > 0)
                            {
                                value += " ";
                            }

                            value += s;
                            found = true;
                        }
                        break;
                }
            }
            catch
            {
            }

            //new search based on the changes made in the first case.
            if (!found)
            {
                // Any other name, or one of the two above that yielded nothing, falls back to a
                // static Environment property matched case-sensitively on the stripped name.
                found = TryGetProperty(typeof (Environment), name, out value);
            }
            return found;
        }

        protected virtual Boolean TryGetEnvironmentSpecialFolder(string name, out string value)
        {
            Boolean found = false;
            value = String.Empty;

            String varName = ParseName(name);

            try
            {
                // Each SpecialFolder member name is compared case-sensitively, and a match whose
                // path is empty counts as not found and ends the search.
                foreach (Object o in Enum.GetValues(typeof (Environment.SpecialFolder)))
                {
                    if (!o.ToString().Equals(varName, StringComparison.InvariantCulture))
                    {
                        continue;
                    }

                    value = Environment.GetFolderPath((Environment.SpecialFolder) o);
                    if (String.IsNullOrEmpty(value))
                    {
                        value = String.Empty;
                        break;
                    }
                    found = true;
                    break;
                }
            }
            catch
            {
            }
            return found;
        }

        protected virtual String ParseName(String name)
        {
            String result = name;
            try
            {
                // Strips every leading and trailing '%', so "%%PATH%" becomes "PATH". A null name
                // makes the trim throw and is returned as null.
                result = name.TrimStart("%".ToCharArray()).TrimEnd("%".ToCharArray());
            }
            catch
            {
            }
            return result;
        }

        #endregion "Methods"
    }
}

#endregion "Namespace"
