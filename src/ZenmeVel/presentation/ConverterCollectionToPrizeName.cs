using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenmeVel.db;
using ZenmeVel.windows;
using ZenmeVel.control;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Collection), typeof(String))]
    class ConverterCollectionToPrizeName : IValueConverter
    {
        #region IValueConverter Members
        
        /// <summary>
        /// Value must be a Collection; a null value fails when col.Obras is read.
        /// </summary>
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Collection
            Collection col = (Collection)value;
            // Shown when no work in the collection carries a collection-type prize.
            string prizeNameToShow = "-";
            
            //  Lista de los premios de la colección. Normalmente sólo habrá uno.
            List<Prize> prizes_of_collection = new List<Prize>();

            //  Cargamos los premios de las obras de la colección.
            foreach(Works wk in col.Obras)
            {
                prizes_of_collection.AddRange(wk.get_list_of_prizes(Constants.PREMIO_TIPO_COLECCION));
            }

            // If several works carry such prizes, only the first one found, in Obras order, is
            // shown.
            if (prizes_of_collection.Count > 0)
            {
                //  Seleccionamos el primero, en principio, el único.
                prizeNameToShow = prizes_of_collection.ElementAt(0).Name;
            }

            return prizeNameToShow;
        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        #endregion
    }
}
