/*
 * Checks module numbering against pyrodata. It collects the distinct assigned modules of all cues
 * in ascending order and scans the numbers from the lowest defined-or-used module up to the
 * highest used one. A number that no cue uses counts as a gap. Gaps that are defined in pyrodata
 * and gaps that are undefined fail with different messages. Finally, the lowest used module must
 * be 1. Each failure appends or sets text in out_OptionalInfoText and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraLix.Export.Requirements
{
    public class PyrosureModuleRequirements : Requirement
    {
        public override string Description
        {
            get { return L.Loc("All modules must have consecutive numbers counting from the lowest to the highest. All numbers and all channels must be defined in pyrodata."); }
        }

        protected override bool Fulfills(FulfillArgs args)
        {
            // Unassigned modules are dropped, and because the list is sorted ascending,
            // usedModulesList[0] is the lowest used module.
            var usedModules = args.Data.CuesSorted.Select(a => a.ChannelAsg.Module)
                .Where(a => a.IsAssigned).Distinct().OrderBy(a => a.IntRepresentation);
            var usedModulesList = usedModules.ToList();
            // Cues with no assigned module at all fail here without any message.
            if (usedModulesList.Count == 0) return false;
            int minUsed = usedModulesList.Min(a => a.IntRepresentation);
            // Including the lowest defined module makes defined modules below the lowest used one
            // count as gaps; with no modules defined the used ones cannot be in pyrodata.
            if (!args.Data.DefinedModules.Any())
            {
                args.out_OptionalInfoText += L.Loc("Undefined modules used in choreography must be added to pyrodata.") + Environment.NewLine;
                return false;
            }
            // For example, if used modules are {3,4} and modules {1..4} are defined, minDefined is
            // 1, so 1 and 2 become gaps.
            int minDefined=Math.Min(minUsed, args.Data.DefinedModules.Min(a => a.Nr));
            int maxUsed = usedModulesList.Max(a => a.IntRepresentation);
            List<int> missing=new List<int>();
            // Defined modules above maxUsed are never candidates, so unused modules past the
            // highest used one are not gaps.
            for (int moduleMissingCandidate = minDefined;
                moduleMissingCandidate <= maxUsed; moduleMissingCandidate++)
            {
                if (!usedModulesList.Contains(new NumericAddress(moduleMissingCandidate)))
                {
                    missing.Add(moduleMissingCandidate);
                }
            }

            // Gaps present in DefinedModules are defined but fired by no cue; for example, used
            // {1,2,4} with defined {1,2,3} give missing {3}, which ends up here.
            var notUsedInChoreography =
                missing
                .Where(notUsed => args.Data.DefinedModules.Any(definedModule => definedModule.Nr == notUsed));
            // The remaining gaps are absent from pyrodata; for example, used {1,3} with defined
            // {1} give missing {2}, which ends up here.
            var usedInsteadOfDefined = missing.Except(notUsedInChoreography);
            if (notUsedInChoreography.Count() > 0)
            {
                args.out_OptionalInfoText += L.Loc("No channel is defined for module(s) {0}, please define all res channels").MyFormat(notUsedInChoreography.ToStringList()) + Environment.NewLine;
                return false;
            }
            if (usedInsteadOfDefined.Count() > 0)
            {
                args.out_OptionalInfoText += L.Loc("Undefined modules used in choreography must be added to pyrodata.") + Environment.NewLine;
                return false;
            }
            // This is reached only when there are no gaps, so the used modules run consecutively
            // and must start at 1.
            if (usedModulesList[0].IntRepresentation != 1)
            {
                args.out_OptionalInfoText = L.Loc("the first module used must be {0} instead of {1}").MyFormat(1, usedModulesList[0]);
                return false;
            }
            return true;
        }
    }
}
