// Splitter stand-in for the outside program autosplit-console.exe: called with an ECU's folder, which holds
// the uploaded .hex files and BlockDetails.json, a list of blocks such as
//   [ { "name": "BOOT", "start": "0x0000", "end": "0x0FFF" }, { "name": "APPL", "start": "0x1000", "end": "0x7FFF" } ]
// For each .hex file it reads the Intel HEX records and writes one file per block (bytes start to end, 0xFF where
// the .hex holds none) into a folder named after the .hex file. A .hex that can't be read is reported on standard
// error and gets no folder; the others are split. Exit code 0 when done, 1 on a missing or bad BlockDetails.json or
// when the folder holds no .hex.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web.Script.Serialization;

class Block
{
    public string name { get; set; }
    public string start { get; set; }
    public string end { get; set; }
}

static class Program
{
    static int Main(string[] args)
    {
        try
        {
            string folder = args[0];
            var blocks = new JavaScriptSerializer().Deserialize<List<Block>>(File.ReadAllText(Path.Combine(folder, "BlockDetails.json")));
            string[] hexFiles = Directory.GetFiles(folder, "*.hex");
            if (blocks == null || blocks.Count == 0 || hexFiles.Length == 0) throw new InvalidDataException("no blocks or no .hex file in " + folder);
            foreach (var block in blocks)
                if (string.IsNullOrEmpty(block.name) || Address(block.end) < Address(block.start)) throw new InvalidDataException("bad block " + block.name);
            foreach (string hexFile in hexFiles)
            {
                Dictionary<uint, byte> memory;
                try
                {
                    memory = ReadIntelHex(hexFile);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(Path.GetFileName(hexFile) + ": " + e.Message);
                    continue;
                }
                string output = Path.Combine(folder, Path.GetFileNameWithoutExtension(hexFile));
                Directory.CreateDirectory(output);
                foreach (var block in blocks)
                {
                    uint start = Address(block.start), end = Address(block.end);
                    var data = new byte[end - start + 1];
                    for (uint a = start; a <= end; a++) data[a - start] = memory.TryGetValue(a, out byte b) ? b : (byte)0xFF;
                    File.WriteAllBytes(Path.Combine(output, block.name), data);
                }
            }
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    static uint Address(string text) => Convert.ToUInt32(text, 16);

    static Dictionary<uint, byte> ReadIntelHex(string path)
    {
        var memory = new Dictionary<uint, byte>();
        uint upper = 0;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0) continue;
            if (line[0] != ':' || line.Length < 11 || line.Length % 2 == 0) throw new InvalidDataException("bad record " + line);
            var record = new byte[(line.Length - 1) / 2];
            byte sum = 0;
            for (int i = 0; i < record.Length; i++)
                sum += record[i] = byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.HexNumber);
            if (sum != 0 || record[0] != record.Length - 5) throw new InvalidDataException("bad checksum or length " + line);
            uint offset = (uint)(record[1] << 8 | record[2]);
            switch (record[3])
            {
                case 0x00:
                    for (int i = 0; i < record[0]; i++) memory[upper + offset + (uint)i] = record[4 + i];
                    break;
                case 0x01:
                    return memory;
                case 0x02:
                    upper = (uint)(record[4] << 8 | record[5]) << 4;
                    break;
                case 0x04:
                    upper = (uint)(record[4] << 8 | record[5]) << 16;
                    break;
            }
        }
        return memory;
    }
}
