/*
 * Works out a licence level once per process from signed key files, and trims the results of other
 * code when that level is too low. The lazy instance's constructor reads the public key and each
 * key file that exists, and keeps the highest level whose signature checks, together with its
 * date. GetLicenceLevel returns that level only while the date has not passed. Each
 * ApplyLicenceTo... method compares the level with a minimum: if the level is high enough it
 * returns its input unchanged, and otherwise it returns a new, reduced object holding the first
 * half, rounded up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Grasshopper;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Licence of the plug-in. A key file holds the lines "level=", "expires=" (yyyy-MM-dd), "user=", "machine="
    /// and "signature=" (base64 RSA SHA-256 signature of "level|expires|user|machine"), checked with the public key
    /// (RSA XML). Empty user or machine fits every computer (evaluation licence). Without a valid, unexpired key
    /// the level is 0, and the ApplyLicenceTo... methods keep only the first half of what they are given.
    /// </summary>
    public sealed class SingletonLicence
    {
        /// <summary>
        /// Created on the first use of Instance, so the key files are read at that moment and never
        /// again; a key added afterwards only counts in a new process.
        /// </summary>
        private static readonly Lazy<SingletonLicence> instance = new Lazy<SingletonLicence>(() => new SingletonLicence());

        private int level;

        /// <summary>
        /// MinValue keeps GetLicenceLevel at 0 until a valid key sets a date.
        /// </summary>
        private DateTime expirationDate = DateTime.MinValue;

        private SingletonLicence()
        {
            ReadKeys();
        }

        public static SingletonLicence Instance => instance.Value;

        private static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Nautilus");

        public string GetPublicKeyFile() => Path.Combine(Folder, "NautilusPublicKey.xml");

        public string[] GetKeyFiles()
        {
            var assemblyFolder = Path.GetDirectoryName(typeof(SingletonLicence).Assembly.Location);
            // The application-data copy is read first, and on equal levels it stays, because a
            // later key replaces the kept one only with a strictly higher level.
            return new[] { Path.Combine(Folder, "Nautilus.lic"), Path.Combine(assemblyFolder, "Nautilus.lic") };
        }

        /// <summary>
        /// Checked against today's local date on every call, so a key that runs out while the
        /// process is running drops the level to 0; a key that expires today still counts.
        /// </summary>
        public int GetLicenceLevel() => expirationDate >= DateTime.Today ? level : 0;

        public DateTime GetExpirationDate() => expirationDate;

        private void ReadKeys()
        {
            if (!File.Exists(GetPublicKeyFile()))
            {
                SingletonLog.Instance.AddLog("Licence: no public key file " + GetPublicKeyFile() + ", licence level 0");
                return;
            }
            // Expiry plays no part in this choice: the highest signed level wins even if its date
            // is already past.
            foreach (var file in GetKeyFiles().Where(File.Exists))
            {
                if (TryReadKey(file, File.ReadAllText(GetPublicKeyFile()), out var keyLevel, out var expires) && keyLevel > level)
                {
                    level = keyLevel;
                    expirationDate = expires;
                }
            }
            // Also reached when every valid key carries a level of 0 or below.
            if (level == 0)
            {
                SingletonLog.Instance.AddLog("Licence: no valid key, licence level 0");
            }
        }

        private static bool TryReadKey(string file, string publicKeyXml, out int keyLevel, out DateTime expires)
        {
            keyLevel = 0;
            expires = DateTime.MinValue;
            try
            {
                // Each line is split at its first '=' only, so a base64 signature ending in '='
                // keeps its padding; lines without '=' are dropped, and names and values are
                // trimmed.
                var fields = File.ReadAllLines(file)
                    .Select(l => l.Split(new[] { '=' }, 2))
                    .Where(p => p.Length == 2)
                    .ToDictionary(p => p[0].Trim(), p => p[1].Trim());
                var user = fields["user"];
                var machine = fields["machine"];
                // The signature covers the raw text of the four fields before any parsing, so a
                // level written differently (02 instead of 2, say) needs its own signature.
                var signed = Encoding.UTF8.GetBytes(fields["level"] + "|" + fields["expires"] + "|" + user + "|" + machine);
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKeyXml);
                    if (!rsa.VerifyData(signed, CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(fields["signature"])))
                    {
                        return false;
                    }
                }
                // Checked after the signature, so an empty user or machine, which is signed as
                // well, matches any account or computer.
                if ((user.Length > 0 && user != Environment.UserName) || (machine.Length > 0 && machine != Environment.MachineName))
                {
                    return false;
                }
                keyLevel = int.Parse(fields["level"]);
                expires = DateTime.ParseExact(fields["expires"], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is KeyNotFoundException || e is CryptographicException || e is IOException)
            {
                // Only the listed exception types refuse a key with a log line; any other
                // exception leaves the constructor.
                SingletonLog.Instance.AddLog("Licence: key " + file + " refused, " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Keeps the first (Count + 1) / 2 items in a new list: 5 items give 3, 1 gives 1, and 0
        /// gives none.
        /// </summary>
        private static List<T> Partial<T>(IList<T> items) => items.Take((items.Count + 1) / 2).ToList();

        /// <summary>
        /// When the level is high enough, the caller gets back the same list, not a copy.
        /// </summary>
        public List<Point3d> ApplyLicenceToListPoints(List<Point3d> points, int minimumLevel) => GetLicenceLevel() >= minimumLevel ? points : Partial(points);

        public double[] ApplyLicenceToArrayDouble(double[] values, int minimumLevel) => GetLicenceLevel() >= minimumLevel ? values : Partial(values).ToArray();

        public List<Mesh> ApplyLicenceToListOfMeshes(List<Mesh> meshes, int minimumLevel) => GetLicenceLevel() >= minimumLevel ? meshes : Partial(meshes);

        public Mesh ApplyLicenceToMesh(Mesh mesh, int minimumLevel)
        {
            if (GetLicenceLevel() >= minimumLevel || mesh == null)
            {
                return mesh;
            }
            // Works on a duplicate, so the caller's mesh is never changed. Deleting n / 2 faces
            // from index (n + 1) / 2 keeps the first half, rounded up: with 7 faces, faces 4 to 6
            // go and 4 stay. Compact then drops the vertices that no kept face uses.
            var partial = mesh.DuplicateMesh();
            var faceCount = partial.Faces.Count;
            partial.Faces.DeleteFaces(Enumerable.Range((faceCount + 1) / 2, faceCount / 2));
            partial.Compact();
            return partial;
        }

        public DataTree<Curve> ApplyLicenceToDataTreeOfCurves(DataTree<Curve> curves, int minimumLevel)
        {
            if (GetLicenceLevel() >= minimumLevel)
            {
                return curves;
            }
            var partial = new DataTree<Curve>();
            // Halves the branches, not the curves: with 3 paths, the first 2 are copied whole
            // under their own paths and the third is left out.
            foreach (var path in Partial(curves.Paths))
            {
                partial.AddRange(curves.Branch(path), path);
            }
            return partial;
        }
    }
}
