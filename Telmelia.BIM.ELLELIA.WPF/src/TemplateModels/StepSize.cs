/*
 * A positive step size together with its millimetre display text.
 */
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class StepSize
    {
        public StepSize(int multiplier)
        {
            if (multiplier <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(multiplier), multiplier, "A multiplier needs to be larger than 0.");
            }

            Multiplier = multiplier;
            // Text is fixed at construction; for example, 5 gives "5 mm". Zero or negative values
            // throw before this line.
            Text = $"{multiplier} mm";
        }

        public int Multiplier { get; }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
