// Stand-in installer, zipped by stubs/server.sh: it only says what it is.
class Setup
{
    static void Main()
    {
        System.Windows.Forms.MessageBox.Show("Заместващ инсталатор.", "cynoTor Setup");
    }
}
