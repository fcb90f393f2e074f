using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMN3.Services
{
    /// <summary>
    /// An action offered on icons: its title and kind, the range or ranges it applies to, the icons
    /// it concerns and the condition under which it is offered.
    /// </summary>
    public class IconAction
    {
        public string Title { get; set; }

        public ActionType ActionType { get; set; }

        public ComplexRange Range { get; set; }

        public ICollection<ComplexRange> RangeSelection { get; set; }

        public MelvatraIcon IconFromIconCategory { get; set; }

        public MelvatraIcon MelvatraIcon { get; set; }

        public Func<Task<bool>> Condition { get; set; }
    }
}
