/*
 * Places labels one at a time so that each avoids the labels already placed. It first drops labels
 * whose text equals a decoded resource string. Then, for each label, it tries progress values
 * fanning out from the middle until one overlaps no earlier label.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SpreadPositionsLayout : LabelQueue
{
    public SpreadPositionsLayout()
    {
    }

    public override List<LabelRequest> ComputePositions()
    {
        this.labels = this.labels.Where(label => label.Text != ResourceStrings.DecodeString(-412301973)).ToList<LabelRequest>();
        for (int i = 0; i < this.labels.Count; i++)
        {
            LabelRequest value = this.labels[i];
            float dist = value.GetStep();
            List<float> list = new List<float>();
            // The candidates alternate around 0.5. With a step of 0.25 the list is 0.5, 0.5, 0.75,
            // 0.25, 1, 0.
            for (float num = 0.5f; num <= 1f; num += dist)
            {
                list.Add(num);
                list.Add(1f - num);
            }
            bool flag = false;
            foreach (float num2 in list)
            {
                float setProgress = num2;
                value.SetProgress(setProgress);
                bool flag2 = false;
                // Only labels earlier in the list are checked, so the order of the list decides
                // who yields to whom.
                for (int j = 0; j < i; j++)
                {
                    if (LabelQueue.Overlaps(value, this.labels[j]))
                    {
                        flag2 = true;
                    }
                }
                if (!flag2)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                // When every candidate overlaps, the label falls back to list[0], which is always
                // 0.5.
                value.SetProgress(list[0]);
            }
            this.labels[i] = value;
        }
        return this.labels;
    }
}
