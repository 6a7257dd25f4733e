<!DOCTYPE html>
<html>
<head><meta charset="utf-8"><title>Datasheet 4711 - Vollkorn-Toastbrot 500 g</title></head>
<body>
<h1>Vollkorn-Toastbrot 500 g</h1>
<p>Product 4711: nutrients, allergens, additives and allergen codes, as the datasheet servlet shows them.</p>
</body>
</html>
