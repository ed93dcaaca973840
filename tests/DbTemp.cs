namespace Tests { class Db : System.IDisposable { public void Dispose() { } } }
