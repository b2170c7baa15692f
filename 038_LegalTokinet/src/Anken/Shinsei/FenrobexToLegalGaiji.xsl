<?xml version="1.0" encoding="utf-8"?>
<!-- Character mapping of the application data. No mapping table ships with this tree, so every
     node is copied as it is (identity transform). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
