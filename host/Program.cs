// The start: placeholder until the host is written.
class Program
{
    static void Main() { }
}
