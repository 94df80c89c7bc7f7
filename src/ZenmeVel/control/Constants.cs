/*
 * Shared constant values: thumbnail sizes and file-name suffixes used when a work's image is
 * resized, the prize-type codes and the -1 marker for no prize, and the separator, mask character
 * and placeholder texts used when votes are turned into display strings.
 */
using System;

namespace ZenmeVel.control
{
    public class Constants
    {
        public const String MESSAGE_VOTES_NOT_SET_OR_NOT_VALID = "NOT SET";
        public const int THUMBNAIL_1_WIDTH = 800;
        public const int THUMBNAIL_1_HEIGHT = 800;
        public const String THUMBNAIL_1_EXTENSION = "_1";
        public const int THUMBNAIL_2_WIDTH = 1200;
        public const int THUMBNAIL_2_HEIGHT = 1200;
        public const String THUMBNAIL_2_EXTENSION = "_2";
        public const int MARGEN_ENTRE_OBRAS = 5;
        public const int MARGEN_EN_BORDE = 50;

        /// <summary>
        /// Stored in a work's prizeId column to mean no prize; prize lookups treat any prizeId of 0
        /// or more as awarded.
        /// </summary>
        public const int PREMIO_NO_PREMIO = -1;
        public const int PREMIO_TIPO_COLECCION = 1; 
        public const int PREMIO_TIPO_INDIVIDUAL = 2;
        public const int DURACION_SLIDESHOW_COLECCIONES_POR_DEFECTO = 5;
        public const int FONTSIZE_TEXT_BOTTOM_VOTE_COL = 18;
        public const String DEFAULT_TEXT_IF_WORK_NOT_VOTED = "Not voted";
        public const String CHAR_TO_HIDE_VOTES = "*";
        public const String SEPARADOR_ENTRE_VOTOS = "-";
        public const int MS_MOSTRAR_VOTOS_AL_PUBLICO = 1500;
        public const String FLAG_IS_REVIEWED = "FLG_REVIEWED_{0}";

        public const String PARAMETER_WORKMATRIX_SELECCTION = "WORKMATRIX_SELECTION";


    }
}
