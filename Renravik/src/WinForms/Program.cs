/*
 * Runs Form1 as the main window on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace Renravik.WinForms
{
  public static class Program
  {
    [STAThread]
    public static void Main()
    {
      Application.Run(new Form1());
    }
  }
}
