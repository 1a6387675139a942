/*
 * Parses and formats channel assignments as text, with an optional module and a pin separated by
 * ',', 'x' or '.', and ',' used when writing. A null, empty or "Not Assigned" text gives null
 * addresses for both module and pin. One part is a pin only, and two parts are module then pin.
 * Subclasses can override the virtual parse and format steps.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Reflection;

namespace ZalraLix.Export
{
    abstract public class ChannelAssignmentConverter
    {
        private readonly bool allowThreeParts;

        /// <summary>
        /// Index order matters: index 0 is the output separator and index 1 rejoins three-part
        /// pins.
        /// </summary>
        public static readonly string[] separators = ",x."
            .Select(x => x.ToString()).ToArray();
        public static readonly string DefaultSeparator = separators[0];
        protected ChannelAssignmentConverter(bool allowThreeParts=false)
        {
            this.allowThreeParts = allowThreeParts;
        }
        internal bool TryParseAssignment(string text, out ChannelAssignment assignment)
        {
            assignment = new ChannelAssignment();

            // A blank input still succeeds, giving an unassigned module and pin.
            if (text == "Not Assigned" || text == "" || text == null)
            {
                assignment.Pin = new NullAddress();
                assignment.Module = new NullAddress();
            }

            else
            {
                // Empty entries are removed, so "1,,2" parses as two parts and "5x" as the single
                // pin 5.
                var parts = text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 1)
                {
                    int pin;
                    // On failure the out assignment is still a new object, possibly with some
                    // fields unset.
                    if (!this.TryParsePin(parts[0], out pin)) return false;
                    assignment.Pin = new NumericAddress(pin);
                    assignment.Module = new NullAddress();
                }
                else if (parts.Length == 2)
                {
                    int pin, module;
                    // The pin is parsed before the module, so a bad pin fails first.
                    if (!this.TryParsePin(parts[1], out pin)) return false;
                    if (!this.TryParseModule(parts[0], out module)) return false;
                    assignment.Module = new NumericAddress(module);
                    assignment.Pin = new NumericAddress(pin);
                }
                else if (parts.Length == 3 && allowThreeParts)
                {

                    int pin, module;
                    if (!this.TryParseModule(parts[0], out module)) return false;
                    // For "2.3.4" the module is 2 and the pin text becomes "3x4". The default
                    // int.TryParse rejects that, so three parts only succeed when TryParsePin is
                    // overridden.
                    if (!this.TryParsePin(parts[1] + separators[1] + parts[2], out pin)) return false;
                    assignment.Module = new NumericAddress(module);
                    assignment.Pin = new NumericAddress(pin);
                }
                else return false;
            }

            return true;
        }
        internal virtual bool TryParseModule(string text, out int module)
        {
            Contract.Requires(text != null);
            var r = int.TryParse(text, out module);
            return r;
        }
        internal virtual bool TryParsePin(string text, out int pin)
        {
            Contract.Requires(text != null);
            var r = int.TryParse(text, out pin);
            return r;
        }


        internal virtual string FormatAssignment(ChannelAssignment assignment)
        {
            Contract.Requires(assignment != null);
            string r;
            // An unassigned module gives the bare pin text, so a pin-only value round-trips
            // through the one-part parse.
            if (assignment.Module.IsAssigned)
            {
                // For example, module 2 and pin 7 format as "2,7".
                r = FormatModuleAddress(assignment.Module) + DefaultSeparator + FormatPinAddress(assignment.Pin);
            }
            else
            {
                r = assignment.Pin.ToString();
            }

            return r;
        }
        internal virtual string FormatModuleAddress(IAddress address)
        {
            Contract.Requires(address != null);
            string r = address.ToString();
            return r;
        }
        internal virtual string FormatPinAddress(IAddress address)
        {
            Contract.Requires(address != null);

            string r = address.ToString();
            return r;
        }
        internal abstract string GetDefaultAssignment();
    }
}
