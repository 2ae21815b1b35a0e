/*
 * Counts nested BeginUpdate and EndUpdate calls. InUpdate stays true until every BeginUpdate has
 * been matched, and an EndUpdate without a matching BeginUpdate throws.
 */
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class UpdateController
    {
        private int _update;
        
        public bool InUpdate => _update > 0;
        
        public void BeginUpdate()
        {
            _update++;
        }
        
        public void EndUpdate()
        {
            _update--;
            
            if (_update < 0)
            {
                throw new InvalidOperationException("Negative value of _update. Incorrect call order of update-methods.");
            }
        }
    }
}
