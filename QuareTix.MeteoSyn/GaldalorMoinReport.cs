/*
 * Diagnoses why the current Windows user may be unable to write a given destination file.
 * AccessDiagnostic gathers the user identity and admin role, the file's existence and attributes,
 * directory and file ACL listings, and two probes: creating and deleting a temporary file in the
 * directory, and opening the existing file for write. The ACL and probe steps each catch their own
 * exceptions, so one failure is recorded as text and the remaining steps still run. Evaluate then
 * derives findings, suggestions and a single AccessStatus from the collected fields, and
 * ToLogString renders the report as indented multi-line text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

/// <summary>
/// Result record filled by AccessDiagnostic; the bool flags default to false and stay false when
/// the step that sets them fails, so Evaluate reads a failed file ACL read as having no allow rule.
/// </summary>
public sealed class AccessReport
{
    public string User { get; set; }
    public bool IsAdmin { get; set; }
    public string Destination { get; set; }
    public string DestDir { get; set; }
    public bool DestExists { get; set; }
    public FileAttributes? DestAttrs { get; set; }
    public bool DirWriteProbeOk { get; set; }
    public string DirWriteProbeError { get; set; }
    public string DirAclSummary { get; set; }
    public string FileAclSummary { get; set; }
    public string FileWriteProbeResult { get; set; }
    public bool FileHasInheritanceBroken { get; set; }
    public bool FileHasExplicitDenyWrite { get; set; }
    public bool FileHasAllowWrite { get; set; }
    public bool FileHasReadOnlyAttribute { get; set; }
    public AccessStatus Status { get; set; }
    public List<string> Findings { get; set; } = new List<string>();
    public List<string> Suggestions { get; set; } = new List<string>();

    /// <summary>
    /// Renders every field in fixed order; null summaries show "(unavailable)", and each finding or
    /// suggestion gets a prefix and a two-space indent, including continuation lines split at
    /// Environment.NewLine.
    /// </summary>
    public string ToLogString()
    {
        var lines = new List<string>
        {
            "== Access-Diagnostic ==",
            "User: " + User,
            $"IsAdmin: {IsAdmin}",
            "Dest: " + Destination,
            "Dest dir: " + DestDir,
            $"Dest exists: {DestExists}"
        };
        lines.Add(DestAttrs.HasValue ? $"Dest attrs: {DestAttrs}" : "Dest attrs: (n/a)");
        lines.Add("Write probe in dir: " + (DirWriteProbeOk ? "OK" : "FAILED: " + DirWriteProbeError));
        lines.Add("Directory ACL:");
        lines.Add(Indent(DirAclSummary ?? "(unavailable)"));
        lines.Add("File ACL:");
        lines.Add(Indent(FileAclSummary ?? "(unavailable)"));
        lines.Add("File write probe: " + FileWriteProbeResult);
        lines.Add($"File inheritance broken: {FileHasInheritanceBroken}");
        lines.Add($"File explicit DENY on write: {FileHasExplicitDenyWrite}");
        lines.Add($"File ALLOW write present: {FileHasAllowWrite}");
        lines.Add($"File ReadOnly attribute: {FileHasReadOnlyAttribute}");
        lines.Add($"== Evaluation: {Status} ==");
        lines.Add("Findings:");
        lines.Add(Indent(Findings.Count == 0 ? "(none)" : string.Join(Environment.NewLine, Findings.Select(f => "- " + f))));
        lines.Add("Suggestions:");
        lines.Add(Indent(Suggestions.Count == 0 ? "(none)" : string.Join(Environment.NewLine, Suggestions.Select(s => "• " + s))));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Null or empty input is returned unchanged; otherwise each line split at Environment.NewLine
    /// gets two leading spaces.
    /// </summary>
    private static string Indent(string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        return string.Join(Environment.NewLine,
            s.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Select(l => "  " + l));
    }
}

public static class AccessDiagnostics
{
    /// <summary>
    /// Runs every check in sequence on the given path and returns the filled report; the identity
    /// lookup and role check are not guarded, so a failure there throws to the caller.
    /// </summary>
    public static AccessReport AccessDiagnostic(string destination)
    {
        var report = new AccessReport();

        // Identität & Admin
        var id = WindowsIdentity.GetCurrent();
        var principal = new WindowsPrincipal(id);
        report.User = id.Name;
        report.IsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

        report.Destination = destination;
        // Safe turns failures into null or false, and a missing file leaves DestAttrs null, so the
        // ReadOnly flag below evaluates to false.
        report.DestDir = Safe(() => Path.GetDirectoryName(destination));
        report.DestExists = Safe(() => File.Exists(destination));
        report.DestAttrs = report.DestExists ? Safe<FileAttributes?>(() => File.GetAttributes(destination)) : null;
        report.FileHasReadOnlyAttribute = report.DestAttrs?.HasFlag(FileAttributes.ReadOnly) == true;

        // Verzeichnis-ACL
        try
        {
            var dacl = Directory.GetAccessControl(report.DestDir);
            // Rules are fetched as SIDs, both explicit and inherited; the display name is
            // translated to an account name, falling back to the raw SID string when translation
            // throws.
            var rules = dacl.GetAccessRules(true, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>();
            report.DirAclSummary = string.Join(Environment.NewLine,
                rules.Select(r => $"{Safe(() => r.IdentityReference.Translate(typeof(NTAccount)).Value, r.IdentityReference.Value)} " +
                                  $"{r.AccessControlType} {r.FileSystemRights} (inh:{r.IsInherited})"));
        }
        catch (Exception ex)
        {
            // A null DestDir or a missing directory ends up here as text rather than stopping the
            // diagnostic.
            report.DirAclSummary = "ACL read failed: " + ex.Message;
        }

        // Verzeichnis-Schreibprobe (einmalig)
        try
        {
            // A random 32-hex-digit name with CreateNew never opens an existing file; creating and
            // then deleting it tests both rights, and a failure at either step marks the probe
            // failed.
            var probe = Path.Combine(report.DestDir, Guid.NewGuid().ToString("N") + ".tmp");
            using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite)) { }
            File.Delete(probe);
            report.DirWriteProbeOk = true;
        }
        catch (Exception ex)
        {
            report.DirWriteProbeOk = false;
            report.DirWriteProbeError = ex.GetType().Name + ": " + ex.Message;
        }

        // Datei-ACL
        try
        {
            // On a missing file this throws, the summary records the error, and the allow, deny
            // and inheritance flags stay false.
            var facl = File.GetAccessControl(destination);
            var rules = facl.GetAccessRules(true, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList();

            report.FileAclSummary = string.Join(Environment.NewLine,
                rules.Select(r =>
                {
                    var inh = Safe(() => r.IdentityReference.Translate(typeof(NTAccount)).Value, r.IdentityReference.Value);
                    return $"{inh} {r.AccessControlType} {r.FileSystemRights} (inh:{r.IsInherited})";
                }));

            // Vererbung gebrochen?
            report.FileHasInheritanceBroken = rules.Any(r => !r.IsInherited);

            // Schreibrechte für aktuelle Gruppen?
            var (hasAllow, hasDeny) = EvaluateWriteRights(principal, rules);
            report.FileHasAllowWrite = hasAllow;
            report.FileHasExplicitDenyWrite = hasDeny;
        }
        catch (Exception ex)
        {
            report.FileAclSummary = "File ACL read failed: " + ex.Message;
        }

        // Datei-Schreibprobe (nur wenn existiert)
        if (report.DestExists)
        {
            try
            {
                // Opening with FileMode.Open and an empty body tests write access without
                // creating, truncating or writing anything.
                using (new FileStream(destination, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) { }
                report.FileWriteProbeResult = "OK";
            }
            catch (UnauthorizedAccessException uae)
            {
                // Evaluate matches the UNAUTHORIZED and IOEXCEPTION prefixes with StartsWith, so
                // renaming them changes findings and status.
                report.FileWriteProbeResult = "UNAUTHORIZED: " + uae.Message;
            }
            catch (IOException ioe)
            {
                report.FileWriteProbeResult = "IOEXCEPTION: " + ioe.Message; // häufig: gesperrt
            }
            catch (Exception ex)
            {
                report.FileWriteProbeResult = ex.GetType().Name + ": " + ex.Message;
            }
        }
        else
        {
            // Evaluate checks DestExists before reading this result, so the marker only appears in
            // the log.
            report.FileWriteProbeResult = "NOT_EXISTS";
        }

        // Auswertung/Empfehlungen
        Evaluate(report, principal);

        // The identity is disposed only after Evaluate, the last use of the principal built from
        // it.
        id.Dispose();
        return report;
    }

    public static void AccessDiagnosticToDebugLog(string destination)
    {
        var report = AccessDiagnostic(destination);
    }

    /// <summary>
    /// Adds findings and suggestions independently, so several can apply at once, then picks one
    /// Status by priority: directory not writable, file locked, ReadOnly attribute, then deny rule
    /// or missing write ACL, else Ok. For example, a writable directory and an existing file whose
    /// probe gave UNAUTHORIZED, with an allow rule and no deny, yields FileMissingWriteAcl. A file
    /// that does not exist in a writable directory yields Ok with no findings.
    /// </summary>
    private static void Evaluate(AccessReport r, WindowsPrincipal principal)
    {
        // Ordner
        if (!r.DirWriteProbeOk)
            r.Findings.Add("Ordner nicht schreibbar: " + r.DirWriteProbeError);

        // Datei-Attribute
        if (r.DestExists && r.FileHasReadOnlyAttribute)
            r.Findings.Add("Zieldatei hat ReadOnly-Attribut.");

        // Schreibproben
        if (r.DestExists && (r.FileWriteProbeResult ?? "").StartsWith("IOEXCEPTION"))
            r.Findings.Add("Zieldatei vermutlich gesperrt (Sharing violation).");

        if (r.DestExists && (r.FileWriteProbeResult ?? "").StartsWith("UNAUTHORIZED"))
            r.Findings.Add("Zieldatei verweigert Schreibzugriff (Unauthorized).");

        // ACL
        if (r.DestExists && r.FileHasInheritanceBroken)
            r.Findings.Add("Zieldatei hat gebrochene Vererbung (eigene, nicht geerbte ACL-Einträge).");

        if (r.DestExists && r.FileHasExplicitDenyWrite)
            r.Findings.Add("Zieldatei besitzt explizites DENY für Schreiben/Ändern/FullControl.");

        // Also fires when the file ACL could not be read, since FileHasAllowWrite then stays
        // false.
        if (r.DestExists && !r.FileHasAllowWrite)
            r.Findings.Add("Für den aktuellen Benutzer/Gruppe gibt es keinen Allow-Eintrag für Write/Modify/FullControl auf der Datei.");

        // Vorschläge
        if (!r.DirWriteProbeOk)
            r.Suggestions.Add("Ordner-Rechte prüfen: (CreateFiles/Write/Modify) gewähren oder als Admin/anderer Account ausführen.");

        if (r.DestExists && r.FileHasReadOnlyAttribute)
            r.Suggestions.Add("ReadOnly-Attribut entfernen: File.SetAttributes(dest, attrs & ~FileAttributes.ReadOnly).");

        if (r.DestExists && r.FileHasExplicitDenyWrite)
            r.Suggestions.Add("Explizite DENY-Regel auf Datei entfernen/anpassen.");

        // The embedded \r\n breaks are split into separately indented lines by ToLogString.
        if (r.DestExists && r.FileHasInheritanceBroken)
            r.Suggestions.Add("Vererbung auf Datei wieder aktivieren: \r\n" +
                              "  GUI: Eigenschaften → Sicherheit → Erweitert → Vererbung aktivieren \r\n" +
                              "  oder: icacls \"PATH_TO_FILE\" /inheritance:e");

        if (r.DestExists && !r.FileHasAllowWrite)
            r.Suggestions.Add("ALLOW-Regel für Schreiben/Modify hinzufügen:\r\n" +
                              "  icacls \"PATH_TO_FILE\" /grant %USERNAME%:(M)");

        if (r.DestExists && (r.FileWriteProbeResult ?? "").StartsWith("IOEXCEPTION"))
            r.Suggestions.Add("Sperrenden Prozess beenden/abwarten; alternativ temporäre Datei schreiben und später ersetzen.");

        // Status
        if (!r.DirWriteProbeOk) r.Status = AccessStatus.DirNotWritable;
        else if (r.DestExists && (r.FileWriteProbeResult ?? "").StartsWith("IOEXCEPTION")) r.Status = AccessStatus.FileLocked;
        else if (r.DestExists && r.FileHasReadOnlyAttribute) r.Status = AccessStatus.FileReadOnlyAttribute;
        else if (r.DestExists && ((r.FileWriteProbeResult ?? "").StartsWith("UNAUTHORIZED") || r.FileHasExplicitDenyWrite || !r.FileHasAllowWrite))
            r.Status = r.FileHasExplicitDenyWrite ? AccessStatus.FileDenyRule : AccessStatus.FileMissingWriteAcl;
        else r.Status = AccessStatus.Ok;
    }

    // Prüft, ob die Rules für aktuelle Gruppen die Schreib-Rechte hergeben
    private static (bool allowWrite, bool denyWrite) EvaluateWriteRights(WindowsPrincipal principal, IEnumerable<FileSystemAccessRule> rules)
    {
        // Considers only rules whose SID is in the current token according to IsInRole; a role
        // check that throws counts as no match.
        bool allow = false, deny = false;

        foreach (var r in rules)
        {
            if (r.IdentityReference as SecurityIdentifier == null) continue;

            // Nur Rules, die auf uns passen
            bool matches = false;
            try
            {
                matches = principal.IsInRole((SecurityIdentifier)r.IdentityReference);
            }
            catch { /* Ignore */ }

            if (!matches) continue;

            var R = r.FileSystemRights;
            // HasFlag needs all bits of a composite value, so Write or Modify alone match only
            // when every component right is present; WriteData and AppendData catch partial
            // grants, e.g. a rule granting only AppendData counts as write.
            bool wou = R.HasFlag(FileSystemRights.Write) || R.HasFlag(FileSystemRights.WriteData) || R.HasFlag(FileSystemRights.Modify) ||
                       R.HasFlag(FileSystemRights.WriteData) || R.HasFlag(FileSystemRights.AppendData) || R.HasFlag(FileSystemRights.FullControl);
            if (!wou) continue;

            // Any matching deny sets deny and any matching allow sets allow; both can be true, and
            // Evaluate gives the deny priority in Status.
            if (r.AccessControlType == AccessControlType.Deny) deny = true;
            else allow = true;
        }

        return (allow, deny);
    }

    /// <summary>
    /// Swallows every exception and returns fallback, which is default(T) unless given: null for
    /// references and nullables, false for bool.
    /// </summary>
    private static T Safe<T>(Func<T> f, T fallback = default) { try { return f(); } catch { return fallback; } }
}
