/*
 * Runs the client window of a grid treasure game played against an HTTP server whose address and
 * port come from two text boxes. Starting a game fetches /start and fills the shared state: the
 * game ID, the move count, the 10 × 10 cell map in policka and the hunter object, then draws the
 * board. Each arrow key on the focused canvas goes through posunoutLovce, which sends one move to
 * /tah with the game ID and redraws the hunter from the server's reply. When the last move is
 * answered, the window shows the score and resets the ID to 0, which lets the next start go ahead.
 */
using System;
using System.Net;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;

namespace LovciPokladuKlient
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Game ID from the server; 0 means no game is running, and zacitHru checks this before
        /// starting another.
        /// </summary>
        public int idHry;
        public int puvodniTahy;
        public int zbyvajiciTahy;
        /// <summary>
        /// Map from (row, column) to the two-character cell code read from the server; Add throws
        /// on a repeated key, so it must be emptied before a new game is loaded.
        /// </summary>
        public Dictionary<KeyValuePair<int, int>, string> policka;
        public Lovec lovec;

        /// <summary>
        /// An empty grid is drawn here so the board is visible before any game starts.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            idHry = 0;
            zbyvajiciTahy = 0;
            nakreslitMrizku();
            policka = new Dictionary<KeyValuePair<int, int>, string>();
            canvas_herniPlocha.Focus();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            zacitHru(textBox_server.Text, textBox_port.Text);
            //zamezení editaci textboxu kvůli nebezpečí chyb při běžící hře
            textBox_server.Focusable = false;
            textBox_port.Focusable = false;
            canvas_herniPlocha.Focus();
        }

        public void zacitHru(string server, string port)
        {
            if (idHry == 0)
            {
                //vytvoření zápisu na požadovaný server a port pro spuštění nové hry
                using WebClient klient = new WebClient();
                using Stream stream = klient.OpenRead("http://" + server + ":" + port + "/start");
                using StreamReader reader = new StreamReader(stream);
                //načtení ID ze serveru do deklarované proměnné a následné uložení do labelu GUI 
                idHry = int.Parse(reader.ReadLine());
                // The start response is read strictly in order: game ID, allowed moves, ten board
                // rows, then the hunter line.
                puvodniTahy = int.Parse(reader.ReadLine());
                zbyvajiciTahy = puvodniTahy;
                for (int i = 0; i < 10; i++)
                {
                    string radek = reader.ReadLine();
                    // Splits the row into two-character codes, e.g. "XX..++" gives "XX", "..",
                    // "++"; a row shorter than 20 characters leaves too few entries and
                    // radek_list[j] throws.
                    List<string> radek_list = (from Match m in Regex.Matches(radek, @".{2}") select m.Value).ToList();
                    for (int j = 0; j < 10; j++)
                    {
                        KeyValuePair<int, int> key = new KeyValuePair<int, int>(i, j);
                        policka.Add(key, radek_list[j]);
                    }
                }
                string[] lovecLine = reader.ReadLine().Split(' ');
                // The hunter line lists the column first, then the row, carried and delivered
                // treasure: "3 5 0 2" puts the hunter in row 5, column 3, carrying 0 with 2
                // delivered.
                lovec = new Lovec(int.Parse(lovecLine[1]), int.Parse(lovecLine[0]), int.Parse(lovecLine[2]), int.Parse(lovecLine[3]), canvas_herniPlocha);
                label_nesenyPoklad.Content = lovec.nesenyPoklad.ToString();
                label_prinesenyPoklad.Content = lovec.prinesenyPoklad.ToString();
                label_ID.Content = idHry.ToString();
                label_puvodniTahy.Content = puvodniTahy.ToString();
                label_zbyvajiciTahy.Content = zbyvajiciTahy.ToString();
                vykreslitHerniPole();
            }
            else
            {
                MessageBox.Show("Jedna hra už běží","Chyba",MessageBoxButton.OK,MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Paints each cell by its code: "XX" gray, "++" green, "--" red, ".." left blank, and any
        /// other code goldenrod with the code itself printed at the cell's top-left corner.
        /// </summary>
        private void vykreslitHerniPole()
        {
            double sirkaCtverece = canvas_herniPlocha.Width / 10;
            double vyskaCtverece = canvas_herniPlocha.Height / 10;
            foreach (var policko in policka)
            {
                if (policko.Value == "XX")
                {
                    Rectangle rekt = new Rectangle();
                    rekt.Width = sirkaCtverece;
                    rekt.Height = vyskaCtverece;
                    rekt.Fill = Brushes.Gray;
                    rekt.Stroke = Brushes.Black;
                    rekt.StrokeThickness = 0;
                    // Key.Key is the row and Key.Value the column, so the row sets the top offset
                    // and the column the left offset.
                    Canvas.SetTop(rekt, policko.Key.Key * vyskaCtverece);
                    Canvas.SetLeft(rekt, policko.Key.Value * sirkaCtverece);
                    canvas_herniPlocha.Children.Add(rekt);
                }
                else if (policko.Value == "++")
                {
                    Rectangle rekt = new Rectangle();
                    rekt.Width = sirkaCtverece;
                    rekt.Height = vyskaCtverece;
                    rekt.Fill = Brushes.LimeGreen;
                    rekt.Stroke = Brushes.Black;
                    rekt.StrokeThickness = 0;
                    Canvas.SetTop(rekt, policko.Key.Key * vyskaCtverece);
                    Canvas.SetLeft(rekt, policko.Key.Value * sirkaCtverece);
                    canvas_herniPlocha.Children.Add(rekt);
                }
                else if (policko.Value == "--")
                {
                    Rectangle rekt = new Rectangle();
                    rekt.Width = sirkaCtverece;
                    rekt.Height = vyskaCtverece;
                    rekt.Fill = Brushes.Red;
                    rekt.Stroke = Brushes.Black;
                    rekt.StrokeThickness = 0;
                    Canvas.SetTop(rekt, policko.Key.Key * vyskaCtverece);
                    Canvas.SetLeft(rekt, policko.Key.Value * sirkaCtverece);
                    canvas_herniPlocha.Children.Add(rekt);
                }
                else if (policko.Value != "..")
                {
                    Rectangle rekt = new Rectangle();
                    rekt.Width = sirkaCtverece;
                    rekt.Height = vyskaCtverece;
                    rekt.Fill = Brushes.Goldenrod;
                    rekt.Stroke = Brushes.Brown;
                    rekt.StrokeThickness = 0;
                    Canvas.SetTop(rekt, policko.Key.Key * vyskaCtverece);
                    Canvas.SetLeft(rekt, policko.Key.Value * sirkaCtverece);
                    canvas_herniPlocha.Children.Add(rekt);

                    //přidání hodnoty políčka do pole
                    TextBlock blok = new TextBlock();
                    blok.Text = policko.Value;
                    blok.Foreground = Brushes.Black;
                    Canvas.SetTop(blok, policko.Key.Key * vyskaCtverece);
                    Canvas.SetLeft(blok, policko.Key.Value * sirkaCtverece);
                    canvas_herniPlocha.Children.Add(blok);
                }
                nakreslitMrizku();
                lovec.nakreslitLovce();
                canvas_herniPlocha.Focus();
            }
        }

        /// <summary>
        /// Adds nine horizontal and nine vertical lines at multiples of the cell size; on a 400 px
        /// canvas they fall at 40, 80, … 360, leaving the outer border to the canvas edge.
        /// </summary>
        private void nakreslitMrizku()
        {
            double sirkaCtverece = canvas_herniPlocha.Width / 10;
            double vyskaCtverece = canvas_herniPlocha.Height / 10;
            //kreslení řádků mřížky
            for (int i = 1; i < 10; i++)
            {
                Line usecka = new Line();
                usecka.Stroke = Brushes.Black;
                usecka.X1 = 0;
                usecka.X2 = canvas_herniPlocha.Width;
                usecka.Y1 = vyskaCtverece * i;
                usecka.Y2 = vyskaCtverece * i;
                usecka.SnapsToDevicePixels = true;
                // Aliased edges together with device-pixel snapping keep the 1 px lines sharp
                // instead of spread across two pixels.
                usecka.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                usecka.StrokeThickness = 1;
                canvas_herniPlocha.Children.Add(usecka);
            }

            //kreslení sloupců mřížky
            for (int i = 1; i < 10; i++)
            {
                Line usecka = new Line();
                usecka.Stroke = Brushes.Black;
                usecka.X1 = sirkaCtverece * i;
                usecka.X2 = sirkaCtverece * i;
                usecka.Y1 = 0;
                usecka.Y2 = canvas_herniPlocha.Height;
                usecka.SnapsToDevicePixels = true;
                usecka.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                usecka.StrokeThickness = 1;
                canvas_herniPlocha.Children.Add(usecka);
            }
            canvas_herniPlocha.Focus();
        }

        /// <summary>
        /// Moves the hunter one cell (1 left, 2 right, 3 down, 4 up) and redraws it at once, then
        /// sends the matching letter to the server and takes the position the server returns.
        /// </summary>
        public void posunoutLovce(int smer)
        {
            if (lovec == null) return;
            string pohyb = "";
            // The old marker is erased before the coordinates change, because nakreslitLovce only
            // adds a new one.
            lovec.odstranitLovce();
            switch (smer)
            {
                case 1:
                    lovec.sloupec--;
                    pohyb = "L";
                    break;
                case 2:
                    lovec.sloupec++;
                    pohyb = "P";
                    break;
                case 3:
                    lovec.radek++;
                    pohyb = "D";
                    break;
                case 4:
                    lovec.radek--;
                    pohyb = "N";
                    break;
                default:
                    break;
            }
            lovec.nakreslitLovce();
            canvas_herniPlocha.InvalidateVisual();
            canvas_herniPlocha.Focus();
            using WebClient klient = new WebClient();
            using Stream stream = klient.OpenRead("http://" + textBox_server.Text + ":" + textBox_port.Text + "/tah?id=" + idHry + "&pohyb=" + pohyb);
            using StreamReader reader = new StreamReader(stream);
            // With more than one move left the server answers with a full state laid out like the
            // start response; on the last move a single result or error line is read instead.
            if (zbyvajiciTahy > 1)
            {
                // The ID line and the ten board rows are read and discarded only to reach the
                // hunter line; policka is not updated here.
                reader.ReadLine();
                zbyvajiciTahy = int.Parse(reader.ReadLine());
                for (int i = 0; i < 10; i++)
                {
                    reader.ReadLine();
                }
                // The server's coordinates overwrite the locally stepped ones, so the marker ends
                // where the server says even if that differs from the local step.
                string[] lovecLine = reader.ReadLine().Split(' ');
                lovec.radek = int.Parse(lovecLine[1]);
                lovec.sloupec = int.Parse(lovecLine[0]);
                lovec.nesenyPoklad = int.Parse(lovecLine[2]);
                lovec.prinesenyPoklad = int.Parse(lovecLine[3]);
                label_zbyvajiciTahy.Content = zbyvajiciTahy.ToString();
                lovec.odstranitLovce();
                lovec.nakreslitLovce();
                label_nesenyPoklad.Content = lovec.nesenyPoklad.ToString();
                label_prinesenyPoklad.Content = lovec.prinesenyPoklad.ToString();
            }
            else
            {
                string poslRadek = reader.ReadLine();
                if (poslRadek.StartsWith("Konec hry:"))
                {
                    // Removes the ten-character "Konec hry:" prefix; "Konec hry: 42" leaves " 42",
                    // which int.Parse accepts despite the leading space, giving 42.
                    poslRadek = poslRadek.Remove(0, 10);
                    int poklad = int.Parse(poslRadek);
                    MessageBox.Show("Sesbíral jsi " + poklad.ToString() + " bodů.");
                    // Back to the no-game state, so a later start passes the idHry check and
                    // refills policka without duplicate keys.
                    idHry = 0;
                    label_ID.Content = idHry.ToString();
                    zbyvajiciTahy = 0;
                    label_zbyvajiciTahy.Content = zbyvajiciTahy.ToString();
                    canvas_herniPlocha.Children.Clear();
                    nakreslitMrizku();
                    policka.Clear();
                }
                else if (poslRadek.StartsWith("Chyba:"))
                {
                    MessageBox.Show(poslRadek);
                }
            }
        }

        /// <summary>
        /// Arrow keys map to the direction codes of posunoutLovce; any other key only returns
        /// focus.
        /// </summary>
        private void canvas_herniPlocha_KeyDown(object sender, KeyEventArgs e)
        {
            Key klavesa = e.Key;
            if (klavesa == Key.Left) posunoutLovce(1);
            else if (klavesa == Key.Right) posunoutLovce(2);
            else if (klavesa == Key.Down) posunoutLovce(3);
            else if (klavesa == Key.Up) posunoutLovce(4);
            canvas_herniPlocha.Focus();
        }

        /// <summary>
        /// Only returns keyboard focus to the canvas so arrow keys reach canvas_herniPlocha_KeyDown
        /// again.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            canvas_herniPlocha.Focus();
        }

        /// <summary>
        /// Clears the current game the same way the end of a game does, then starts a fresh one;
        /// without the reset zacitHru would refuse because idHry is non-zero.
        /// </summary>
        private void button_novaHra_Click(object sender, RoutedEventArgs e)
        {
            idHry = 0;
            label_ID.Content = idHry.ToString();
            zbyvajiciTahy = 0;
            label_zbyvajiciTahy.Content = zbyvajiciTahy.ToString();
            canvas_herniPlocha.Children.Clear();
            nakreslitMrizku();
            policka.Clear();
            zacitHru(textBox_server.Text, textBox_port.Text);
            //zamezení editaci textboxu kvůli nebezpečí chyb při běžící hře
            textBox_server.Focusable = false;
            textBox_port.Focusable = false;
            canvas_herniPlocha.Focus();
        }
    }
}
