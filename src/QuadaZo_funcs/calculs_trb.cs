/*
 * Converts between raw setpoint values and indexed positions for low speed, high speed and
 * acceleration. The Calc_ methods map a raw value to a position or a clamped value, and the
 * Affecte_ methods map a position back to a raw value; the class holds no state.
 */
using System;
using System.Windows.Forms;

namespace ObteVan.QuadaZo_funcs
{
    public class calculs_trb
    {
        /// <summary>
        /// Each band is six or seven units wide, and each band's upper bound round-trips through
        /// Affecte_Cons_Low_Speed, so 81 gives 1 and back 81. Zero and negative values fall to
        /// position 0.
        /// </summary>
        public static int Calc_Pos_Lo_Speed(int valeur)
        {
            int position_lo_speed = 0;
            if (valeur >0 && valeur <= 75 ) 
                position_lo_speed = 0;
            else if (valeur >75 && valeur <=81 ) 
                position_lo_speed = 1;
            else if (valeur > 81 && valeur <= 87) 
                position_lo_speed = 2;
            else if (valeur > 87 && valeur <= 94) 
                position_lo_speed = 3;
            else if (valeur > 94 && valeur <= 101) 
                position_lo_speed = 4; 
            else if (valeur > 101 && valeur <= 108) 
                position_lo_speed = 5;
            else if (valeur > 108 && valeur <= 114) 
                position_lo_speed = 6;
            else if (valeur > 114) position_lo_speed = 7;
            return position_lo_speed;
        }
        /// <summary>
        /// Offsets from 127 in steps of 15.36, rounds, and clamps to 1..30. For example, 250 gives
        /// 123/15.36 = 8.01, so 8; 600 gives 30.8, rounded to 31 and clamped to 30; anything at or
        /// below 127 ends at 1.
        /// </summary>
        public static int Calc_Pos_High_Speed(int valeur)
        {
            int position_high_speed=1;
            double reponse =valeur-127;
            if (valeur>0) 
            {
            int rep1=0;
                if (reponse<0) position_high_speed = 1;
                else reponse = reponse / 15.36;
                rep1 = (int)Math.Round(reponse);
                if (rep1>30) position_high_speed = 30;
                else if (rep1<1) position_high_speed = 1;
                else position_high_speed=rep1;
            }
            else 
                position_high_speed = 1;
            return position_high_speed;
        }
        /// <summary>
        /// Values above 50 become 50, zero becomes 1, and the rest, negatives included, pass
        /// unchanged.
        /// </summary>
        public static int Calc_Pos_Acc(int valeur) 
        {
            int valeur_Acc = 0;

            if (valeur > 50) valeur_Acc = 50;
            else if (valeur == 0) valeur_Acc = 1;
            else valeur_Acc = valeur;

            return valeur_Acc;    
        }



        /// <summary>
        /// Inverse of Calc_Pos_Lo_Speed; index 7 and any value outside 0..6 give 127.
        /// </summary>
        public static int Affecte_Cons_Low_Speed(int valeur)
        {
            int value = 75;
            if (valeur == 0) value = 75;
            else if (valeur == 1) value = 81;
            else if (valeur == 2) value = 87;
            else if (valeur == 3) value = 94;
            else if (valeur == 4) value = 101;
            else if (valeur == 5) value = 108;
            else if (valeur == 6) value = 114;
            else value = 127;
            return value;    
        }
        public static int Affecte_Cons_High_Speed(int valeur)
        {
            // valeur*30/100 is integer division done before the double conversion. For example, 50
            // gives 15, and 127 + 15*15.36 = 357.4 is returned as 357; 100 gives 587. Results
            // above 600 are capped.
            double reponse = (valeur*30)/100;
            reponse = 127 + (reponse * 15.36);
            if (reponse > 600) reponse = 600;
            return (int)reponse ;    
        }
        public static int Affecte_Accel(int valeur)
        {
            double reponse = valeur;            
            // Only an upper cap of 255 applies; negative values pass through.
            if (reponse > 255) reponse = 255;
            return (int)reponse;
        }
    }
}
