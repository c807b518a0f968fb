<?xml version="1.0" encoding="ISO-8859-1"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="ISO-8859-1"/>
  <xsl:template match="/RAPPORT">
    <html>
      <body>
        <xsl:for-each select="LOG">
          <h2><xsl:value-of select="NOM"/></h2>
          <pre><xsl:value-of select="CONT"/></pre>
          <xsl:for-each select="FICERR">
            <a href="{.}"><xsl:value-of select="@name"/></a><br/>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
