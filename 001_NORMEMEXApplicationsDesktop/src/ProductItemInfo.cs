/*
 * Serializable class with no fields or behavior beyond its parameterless constructor.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class ProductItemInfo
    {
        public ProductItemInfo()
        {

        }
    }
}
