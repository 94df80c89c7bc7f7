/*
 * Checks a jury vote typed into a WPF PasswordBox or TextBox against a score range. When the text
 * is not an acceptable number, the box is cleared and refocused.
 */
using System;
using System.Web;
using System.Windows;
using System.Windows.Controls;


using ZenmeVel.comm;
using ZenmeVel.comm.structures;
using System.Net.Mail;

namespace ZenmeVel.control
{
    public class JuryVotingOperations
    {
        /// <summary>
        /// Returns false for empty text without touching the box. Otherwise the text is parsed as
        /// Int32 or Double, depending on onlyIntegers, using the current culture. It is accepted
        /// from minimum_vote - 1 up to maximum_vote inclusive: with minimum 1 and maximum 10, "0"
        /// and "10" pass, while "11" and "-1" fail. With onlyIntegers set, "7.5" fails to parse.
        /// Any other control type throws before parsing.
        /// </summary>
        public bool validateVote(ControlCenter cc, Control vote_control, int minimum_vote, int maximum_vote, bool onlyIntegers)
        {
            int intValue;
            double doubleValue;
            bool valid = true;
            string valueInControl = null;
            if (vote_control is PasswordBox)
            {
                valueInControl = ((PasswordBox)vote_control).Password;
            }
            else if (vote_control is TextBox)
            {
                valueInControl = ((TextBox)vote_control).Text;
            }
            else
            {
                throw new Exception("Tipo de control no soportado");
            }

            if (valueInControl == "")
            {
                // Si el campo del voto es vacio, no hay nada que asignar.
                valid = false;
            }
            else
            {
                if (onlyIntegers)
                {
                    if (Int32.TryParse(valueInControl, out intValue))
                    {
                        if (intValue <minimum_vote-1 || intValue > maximum_vote)
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        valid = false; // Si el valor introducido no es entero, es un error.
                    }
                }
                else
                {
                    if (Double.TryParse(valueInControl, out doubleValue))
                    {
                        if (doubleValue < minimum_vote - 1 || doubleValue > maximum_vote)
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        valid = false; // Si el valor introducido no es numérico, es un error.
                    }
                }

                

            }

            // A rejected non-empty value is erased and focus returns to the box so the juror can
            // retype it. Empty input was already rejected above and is left as it is.
            if (!valid && valueInControl != "")
            {
                if (vote_control is PasswordBox)
                {
                    ((PasswordBox)vote_control).Password = "";
                }
                else if (vote_control is TextBox)
                {
                    ((TextBox)vote_control).Text = "";
                }
                else
                {
                    throw new Exception("Tipo de control no soportado");
                }

                vote_control.Focus();
            }

            return valid;
        }


    }
}
