// A stand-in for the game server of Lovci pokladu, not the real server. It answers GET /start and
// GET /tah on http://localhost:PORT/ in the line layout that the client reads, with one fixed
// board, and keeps its games in memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace LovciPokladuServer
{
    /// <summary>
    /// One running game: the board as two-character cell codes keyed [row, column], the moves
    /// left and the hunter.
    /// </summary>
    public class Hra
    {
        public int idHry;
        public int zbyvajiciTahy;
        public string[,] policka;
        public int radek;
        public int sloupec;
        public int nesenyPoklad;
        public int prinesenyPoklad;
    }

    public class Program
    {
        //pevná herní plocha: deset řádků po deseti políčkách, lovec začíná na základně "++"
        static string[] plan =
        {
            "........XX......07..",
            "..03....XX..........",
            "........XX....XXXX..",
            "....................",
            "++..........--......",
            "....................",
            "XXXXXX......XX..09..",
            "..........05XX......",
            "..02................",
            "..............XX..04"
        };
        static int pocetTahu = 20;
        static Dictionary<int, Hra> hry = new Dictionary<int, Hra>();
        static int posledniId = 0;

        public static void Main(string[] args)
        {
            string port = "8080";
            if (args.Length > 0)
            {
                port = args[0];
            }
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://localhost:" + port + "/");
            server.Start();
            Console.WriteLine("Server běží na http://localhost:" + port + "/");
            while (true)
            {
                HttpListenerContext kontext = server.GetContext();
                string cesta = kontext.Request.Url.AbsolutePath;
                string odpoved = null;
                if (cesta == "/start")
                {
                    odpoved = zacitHru();
                }
                else if (cesta == "/tah")
                {
                    odpoved = tah(kontext.Request.QueryString["id"], kontext.Request.QueryString["pohyb"]);
                }

                if (odpoved == null)
                {
                    kontext.Response.StatusCode = 404;
                }
                else
                {
                    byte[] data = Encoding.UTF8.GetBytes(odpoved);
                    kontext.Response.ContentType = "text/plain; charset=utf-8";
                    kontext.Response.OutputStream.Write(data, 0, data.Length);
                }
                kontext.Response.Close();
            }
        }

        static string zacitHru()
        {
            posledniId++;
            Hra hra = new Hra();
            hra.idHry = posledniId;
            hra.zbyvajiciTahy = pocetTahu;
            hra.policka = new string[10, 10];
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    hra.policka[i, j] = plan[i].Substring(j * 2, 2);
                    if (hra.policka[i, j] == "++")
                    {
                        hra.radek = i;
                        hra.sloupec = j;
                    }
                }
            }
            hry.Add(hra.idHry, hra);
            return stavHry(hra);
        }

        /// <summary>
        /// Every move costs one move. A wall or the board's edge leaves the hunter where it is. A
        /// treasure is picked up, the base "++" takes the carried treasure, the trap "--" loses it.
        /// </summary>
        static string tah(string id, string pohyb)
        {
            int idHry;
            if (!int.TryParse(id, out idHry) || !hry.ContainsKey(idHry))
            {
                return "Chyba: hra " + id + " neběží\n";
            }
            Hra hra = hry[idHry];
            int radek = hra.radek;
            int sloupec = hra.sloupec;
            if (pohyb == "L") sloupec--;
            else if (pohyb == "P") sloupec++;
            else if (pohyb == "D") radek++;
            else if (pohyb == "N") radek--;

            if (radek >= 0 && radek < 10 && sloupec >= 0 && sloupec < 10 && hra.policka[radek, sloupec] != "XX")
            {
                hra.radek = radek;
                hra.sloupec = sloupec;
                string policko = hra.policka[radek, sloupec];
                int poklad;
                if (int.TryParse(policko, out poklad))
                {
                    hra.nesenyPoklad += poklad;
                    hra.policka[radek, sloupec] = "..";
                }
                else if (policko == "++")
                {
                    hra.prinesenyPoklad += hra.nesenyPoklad;
                    hra.nesenyPoklad = 0;
                }
                else if (policko == "--")
                {
                    hra.nesenyPoklad = 0;
                }
            }
            hra.zbyvajiciTahy--;

            if (hra.zbyvajiciTahy > 0)
            {
                return stavHry(hra);
            }
            hry.Remove(idHry);
            return "Konec hry:" + hra.prinesenyPoklad + "\n";
        }

        /// <summary>
        /// The 13 lines that the client reads: game id, moves left, ten board rows, then the hunter
        /// as "column row carried delivered".
        /// </summary>
        static string stavHry(Hra hra)
        {
            StringBuilder text = new StringBuilder();
            text.Append(hra.idHry + "\n");
            text.Append(hra.zbyvajiciTahy + "\n");
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    text.Append(hra.policka[i, j]);
                }
                text.Append("\n");
            }
            text.Append(hra.sloupec + " " + hra.radek + " " + hra.nesenyPoklad + " " + hra.prinesenyPoklad + "\n");
            return text.ToString();
        }
    }
}
