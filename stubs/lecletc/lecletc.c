/*
 * Stand-in for lecletc.dll, the invoice-record control library called by PREFACE
 * (traitement.OControl.leclc), written from its callers. Built by PREFACE/PREFACE.csproj
 * (gcc) into a shared object named lecletc.dll beside PREFACE.exe.
 *
 * int leclc(drep, ficfacture, ficfacttemp, letter, mco)
 *   reads the RSF-ACE records of ficfacture (the 59-character header line is skipped) and writes
 *   in the folder drep ('\' is read as '/'):
 *   - rsfa.$$$ : one line per record, in the record order, in the layout read by
 *     OAnonymisation.CreaAno through OFmt_RAFAELA (R = the RSF-ACE record, 0 = first character):
 *       [0] letter, [1..9) sequence number (last 8 digits of the N° d'entrée),
 *       then, for every type, the start (29): type, 4 blanks, FINESS R[1..10), 6 blanks,
 *       FINESS géographique R[10..19);
 *       A : 3 blanks (age), sexe R[19], code postal R[100..105), code civilité R[20],
 *           rang de bénéficiaire R[36..39), R[63..75), rang de naissance R[83], R[105..174)
 *           (to the code gestion), R[174..end) (from the N° d'organisme complémentaire);
 *       B, C, M, H, P : 5 blanks (delay), rang de bénéficiaire R[34..37), R[46..end) without the
 *           date of the act (B, C at 69, M at 66, H, P at 61);
 *       L : rang de bénéficiaire R[34..37), R[46..51), then for the dates at 66, 84, 102, 120:
 *           5 blanks (delay), the 10 characters after the date, 6 blanks; then 5 blanks (delay of
 *           the date at 138), R[146..156), R[51..66).
 *     NIR, N° d'entrée and dates are left out; the blanks are the places of the age / delays
 *     that CreaAno takes from the delays file.
 *   - fact.err : the non-blocking errors, "n° ligne;code;RSF-ACE <type>;n° entrée;valeur":
 *       F001 A : date de sortie antérieure à la date d'entrée (valeur : date de sortie)
 *       F002 A : date de naissance postérieure à la date d'entrée (valeur : date de naissance)
 *       F003 B, C, M, H, P, L : date en dehors des dates d'entrée et de sortie du A (valeur : date)
 *   Returns 0, or 1/2/3 when ficfacture, rsfa.$$$ or fact.err cannot be opened.
 *   ficfacttemp and mco are not used. Records of an unknown type are skipped (the preliminary
 *   control lets none through). Lengths and dates' syntax are checked by CtlRSFACE, not here.
 */
#include <stdio.h>
#include <string.h>

#define LG_LIG 1024
#define ENTETE 59

static void chemin(char *sDst, const char *sRep, const char *sNom)
{
    char *p;

    snprintf(sDst, LG_LIG, "%s%s", sRep, sNom);
    for (p = sDst; *p; p++)
        if (*p == '\\')
            *p = '/';
}

/* JJMMAAAA -> numéro de jour, -1 si la date n'est pas valide */
static long jour(const char *s)
{
    static const int nbj[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int i, j, m, a;

    for (i = 0; i < 8; i++)
        if (s[i] < '0' || s[i] > '9')
            return -1;
    j = (s[0] - '0') * 10 + (s[1] - '0');
    m = (s[2] - '0') * 10 + (s[3] - '0');
    a = (s[4] - '0') * 1000 + (s[5] - '0') * 100 + (s[6] - '0') * 10 + (s[7] - '0');
    if (m < 1 || m > 12 || j < 1 || j > nbj[m - 1] + (m == 2 && a % 4 == 0 && (a % 100 != 0 || a % 400 == 0)))
        return -1;
    if (m <= 2) {
        a--;
        m += 12;
    }
    return 365L * a + a / 4 - a / 100 + a / 400 + (153 * (m - 3) + 2) / 5 + j;
}

static void ecrit(FILE *f, const char *s, int n)
{
    if (n > 0)
        fwrite(s, 1, n, f);
}

/* contrôle d'une date d'acte par rapport au séjour */
static void ctl_date(FILE *fErr, int iLig, const char *sLig, int iPos, const char *sEntree, long lEnt, long lSor)
{
    long l = jour(sLig + iPos);

    if (l >= 0 && lEnt >= 0 && lSor >= 0 && (l < lEnt || l > lSor))
        fprintf(fErr, "%d;F003;RSF-ACE %c;%.9s;%.8s\n", iLig, sLig[0], sEntree, sLig + iPos);
}

int leclc(const char *drep, const char *ficfacture, const char *ficfacttemp, const char *letter, const char *mco)
{
    FILE *fEnt, *fRsfa, *fErr;
    char sNom[LG_LIG], sLig[LG_LIG];
    long lEnt = -1, lSor = -1, lNai;
    int iLig = 0, iLong, iPos, k;

    chemin(sNom, "", ficfacture);
    if ((fEnt = fopen(sNom, "r")) == NULL)
        return 1;
    chemin(sNom, drep, "rsfa.$$$");
    if ((fRsfa = fopen(sNom, "w")) == NULL) {
        fclose(fEnt);
        return 2;
    }
    chemin(sNom, drep, "fact.err");
    if ((fErr = fopen(sNom, "w")) == NULL) {
        fclose(fEnt);
        fclose(fRsfa);
        return 3;
    }

    while (fgets(sLig, LG_LIG, fEnt) != NULL) {
        iLig++;
        iLong = (int)strcspn(sLig, "\r\n");
        if (iLong == 0 || iLong == ENTETE || strchr("ABCMHPL", sLig[0]) == NULL)
            continue;
        /* complété à blanc : une rubrique lue au-delà de la fin vaut blanc */
        memset(sLig + iLong, ' ', LG_LIG - 1 - iLong);
        sLig[LG_LIG - 1] = '\0';

        fprintf(fRsfa, "%c%.8s%c    %.9s      %.9s", letter[0], sLig + (sLig[0] == 'A' ? 40 : 38), sLig[0], sLig + 1, sLig + 10);
        switch (sLig[0]) {
        case 'A':
            lNai = jour(sLig + 75);
            lEnt = jour(sLig + 84);
            lSor = jour(sLig + 92);
            if (lEnt >= 0 && lSor >= 0 && lSor < lEnt)
                fprintf(fErr, "%d;F001;RSF-ACE A;%.9s;%.8s\n", iLig, sLig + 39, sLig + 92);
            if (lNai >= 0 && lEnt >= 0 && lNai > lEnt)
                fprintf(fErr, "%d;F002;RSF-ACE A;%.9s;%.8s\n", iLig, sLig + 39, sLig + 75);
            fprintf(fRsfa, "   %c%.5s%c%.3s%.12s%c", sLig[19], sLig + 100, sLig[20], sLig + 36, sLig + 63, sLig[83]);
            ecrit(fRsfa, sLig + 105, 69);
            ecrit(fRsfa, sLig + 174, iLong - 174);
            break;
        case 'L':
            for (k = 0; k < 5; k++)
                ctl_date(fErr, iLig, sLig, 66 + 18 * k, sLig + 37, lEnt, lSor);
            fprintf(fRsfa, "%.3s%.5s", sLig + 34, sLig + 46);
            for (k = 0; k < 4; k++)
                fprintf(fRsfa, "     %.10s      ", sLig + 74 + 18 * k);
            fprintf(fRsfa, "     %.10s%.15s", sLig + 146, sLig + 51);
            break;
        default:
            iPos = (sLig[0] == 'B' || sLig[0] == 'C') ? 69 : (sLig[0] == 'M' ? 66 : 61);
            ctl_date(fErr, iLig, sLig, iPos, sLig + 37, lEnt, lSor);
            fprintf(fRsfa, "     %.3s", sLig + 34);
            ecrit(fRsfa, sLig + 46, iPos - 46);
            ecrit(fRsfa, sLig + iPos + 8, iLong - iPos - 8);
            break;
        }
        fputc('\n', fRsfa);
    }

    fclose(fEnt);
    fclose(fRsfa);
    fclose(fErr);
    return 0;
}
