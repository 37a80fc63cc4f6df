/*
 * Holds the hunter's grid position and treasure counts, and draws or erases its marker on a canvas
 * split into a 10 × 10 grid. Drawing only adds a new marker, so callers erase the old one first
 * with odstranitLovce, which finds markers by their Uid tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace LovciPokladuKlient
{
    public class Lovec
    {
        /// <summary>
        /// Row index in cell units counted from the top; sloupec counts columns from the left the
        /// same way.
        /// </summary>
        public int radek;
        public int sloupec;
        public int nesenyPoklad;
        public int prinesenyPoklad;
        /// <summary>
        /// The canvas is both drawn on and measured: its Width and Height divided by 10 give the
        /// cell size.
        /// </summary>
        private Canvas herniPlocha;

        public Lovec(int fRadek, int fSloupec, int fNesenyPoklad, int fPrinesenyPoklad, Canvas fHerniPlocha)
        {
            this.radek = fRadek;
            this.sloupec = fSloupec;
            this.nesenyPoklad = fNesenyPoklad;
            this.prinesenyPoklad = fPrinesenyPoklad;
            herniPlocha = fHerniPlocha;
        }

        public void nakreslitLovce()
        {
            double sirkaCtverece = herniPlocha.Width / 10;
            double vyskaCtverece = herniPlocha.Height / 10;
            Ellipse elipsa = new Ellipse();
            elipsa.Width = 20;
            elipsa.Height = 20;
            elipsa.Fill = Brushes.DarkGreen;
            elipsa.Stroke = Brushes.Black;
            elipsa.StrokeThickness = 0;
            // The tag lets odstranitLovce pick this marker out from the grid lines and cells on
            // the same canvas.
            elipsa.Uid = "lovec";
            // The marker is centred in its cell. With 40 px cells and radek 3, top = 120 + 10
            // = 130, which places the 20 px marker inside the cell row spanning 120–160.
            Canvas.SetTop(elipsa, this.radek * vyskaCtverece + (vyskaCtverece - elipsa.Height) / 2);
            Canvas.SetLeft(elipsa, this.sloupec * sirkaCtverece + (sirkaCtverece - elipsa.Width) / 2);
            herniPlocha.Children.Add(elipsa);
            herniPlocha.Focus();
        }

        public void odstranitLovce()
        {
            // Matches are gathered first and removed in a second loop, so Children is not changed
            // while the foreach walks it.
            List<System.Windows.UIElement> odeberVec = new List<System.Windows.UIElement>();
            foreach (System.Windows.UIElement vec in herniPlocha.Children)
            {
                if (vec.Uid.StartsWith("lovec"))
                {
                    odeberVec.Add(vec);
                }
            }

            foreach (var vec in odeberVec)
            {
                herniPlocha.Children.Remove(vec);
            }
            herniPlocha.Focus();
        }
    }
}
